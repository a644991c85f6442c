// Stand-in for the Unity engine: GUILayout, the immediate-mode GUI (nothing is drawn and no button is ever pressed).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text)
        {
        }

        public static bool Button(string text) => false;
    }
}
