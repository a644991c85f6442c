// Stand-in for the game server's login tasks.
namespace MelriLor.PCubed.Tasks
{
    public static class UserLoginTaskMachineFactory
    {
        public static ServerTaskMachine CreateAutoLogin()
        {
            return new ServerTaskMachine();
        }
    }
}
