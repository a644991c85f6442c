// Stand-in for the game server's connection settings (set in the inspector).
using System;

namespace MelriLor.PCubed
{
    [Serializable]
    public class ConnectionConfig
    {
    }
}
