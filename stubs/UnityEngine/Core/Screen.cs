// Stand-in for the Unity engine: UnityEngine.Screen (a fixed portrait phone-sized screen).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }
}
