// Stand-in for a user account on the game's server.
namespace MelriLor.PCubed
{
    public class User
    {
        public User(string authType, string authId, string token)
        {
            PrimaryAuthService = new UserAuthService(authType, authId, token);
        }

        public UserAuthService PrimaryAuthService { get; private set; }

        public string PCubedID { get; private set; }

        /// <summary>
        /// No server confirms the user, so never authenticated.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return false; }
        }
    }
}
