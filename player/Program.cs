using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Starts the game as the engine would, then reads commands, one a line, until the end of input
    /// or quit.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Game time the start may take before commands are read anyway.
        /// </summary>
        public const float StartTimeLimit = 60f;

        public static int Main(string[] args)
        {
            Host.Boot();
            while (!Host.Ready && Time.realtimeSinceStartup < StartTimeLimit)
            {
                EngineHost.RunFrame();
            }
            Console.Out.WriteLine(Host.Ready
                ? string.Format("game ready after {0:0.00} s", Time.realtimeSinceStartup)
                : string.Format("game not ready after {0:0} s", StartTimeLimit));

            string line;
            while (!Host.Finished && (line = Console.In.ReadLine()) != null)
            {
                Host.Execute(line, Console.Out);
            }

            if (!Host.Finished)
            {
                EngineHost.Quit();
            }
            return 0;
        }
    }
}
