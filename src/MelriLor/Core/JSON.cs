namespace MelriLor.Core
{
    /// <summary>
    /// Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as
    /// long or double.
    /// </summary>
    public static class JSON
    {
        public static object Deserialise(string json)
        {
            return MiniJsonEL.Json.Deserialize(json);
        }

        public static string Serialise(object data)
        {
            return MiniJsonEL.Json.Serialize(data);
        }
    }
}
