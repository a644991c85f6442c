// Stand-in for a message sent by the game's server.
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
    public class Message
    {
        public const string ShowSale = "ShowSale";

        public IDictionary<string, object> Data { get; private set; }

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public long ExpiryTime { get; private set; }

        public string Type { get; private set; }
    }
}
