// Stand-in for a user's sign-in credentials on the game's server.
namespace MelriLor.PCubed
{
    public class UserAuthService
    {
        public UserAuthService(string type, string id, string token)
        {
            Type = type;
            ID = id;
            Token = token;
        }

        public string Type { get; private set; }

        public string ID { get; private set; }

        public string Token { get; private set; }
    }
}
