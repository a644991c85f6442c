// Stand-in for the Unity engine: Social, the device's social platform (no one signs in; its screens are logged).
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser => s_LocalUser;

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: ShowAchievementsUI");
        }
    }
}
