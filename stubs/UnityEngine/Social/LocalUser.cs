// Stand-in for the Unity engine: the local user of the default social platform, who is never signed in here.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName => "";

        public string id => "0";

        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: sign-in is not available");
            callback(false);
        }
    }
}
