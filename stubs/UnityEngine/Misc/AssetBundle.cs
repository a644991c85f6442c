// Stand-in for the Unity engine: AssetBundle, a downloaded set of assets (none is ever downloaded here, so it holds none).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object => null;
    }
}
