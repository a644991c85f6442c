// Stand-in for a downloaded payload of the game server's remote config.
using UnityEngine;

namespace MelriLor.PCubed.Services
{
    public class Payload
    {
        public AssetBundle assetBundle { get; private set; }
    }
}
