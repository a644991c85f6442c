// Stand-in for the Unity engine: Physics2D, 2D queries (no physics world here, so nothing is ever hit).
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default(RaycastHit2D);
    }
}
