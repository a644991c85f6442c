// Stand-in for a resource of the game server's remote config.
namespace MelriLor.PCubed.Services
{
    public class RemoteConfigResource
    {
        public Payload Payload { get; private set; }

        public string GetResourceValue(string key, string defaultValue)
        {
            return defaultValue;
        }
    }
}
