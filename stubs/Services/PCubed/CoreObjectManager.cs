// Stand-in for the game server's client objects (connection and services): a server that cannot be reached.
using MelriLor.Core.Networking;

namespace MelriLor.Core
{
    public static class CoreObjectManager
    {
        private static readonly ServerConnection s_serverConnection = new ServerConnection();

        private static readonly ServiceManager s_serviceManager = new ServiceManager();

        /// <summary>
        /// Never null, never ready.
        /// </summary>
        public static ServerConnection ServerConnection
        {
            get { return s_serverConnection; }
        }

        public static ServiceManager ServiceManager
        {
            get { return s_serviceManager; }
        }
    }
}
