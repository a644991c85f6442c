// Stand-in for the Unity engine: Physics, 3D queries (no physics world here, so nothing is ever hit).
namespace UnityEngine
{
    public static class Physics
    {
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
