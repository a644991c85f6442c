// Stand-in for the game server's user service: no one is signed in.
using System;

namespace MelriLor.PCubed.Services
{
    public class UserService
    {
        /// <summary>
        /// Raised when the signed-in user changes; with no server it never does.
        /// </summary>
        public event Action<User> LoginChanged;

        public User CurrentUser
        {
            get { return null; }
        }

        public bool IsCurrentUserAuthenticated
        {
            get { return false; }
        }
    }
}
