/// <summary>
/// A reference to an asset, held in the inspector.
/// </summary>
[System.Serializable]
public class AssetObject
{
}
