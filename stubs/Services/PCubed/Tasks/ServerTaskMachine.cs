// Stand-in for a task run against the game's server: with no server it ends in failure.
using System.Collections.Generic;

namespace MelriLor.PCubed.Tasks
{
    public class ServerTaskMachine
    {
        public enum Result
        {
            Undetermined,
            Success,
            Failure,
        }

        public Result TaskResult { get; private set; }

        public void Begin(ServerTaskMachine parent, Dictionary<string, object> parameters, bool runNow)
        {
            TaskResult = Result.Failure;
        }
    }
}
