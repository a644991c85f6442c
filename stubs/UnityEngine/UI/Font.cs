// Stand-in for the Unity engine: Font, a font asset (a name only; no glyphs here).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
