using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// A copy with x replaced.
    /// </summary>
    public static Vector2 SetX(this Vector2 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    /// <summary>
    /// A copy with y replaced.
    /// </summary>
    public static Vector2 SetY(this Vector2 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    /// <summary>
    /// A copy with x replaced.
    /// </summary>
    public static Vector3 SetX(this Vector3 vector, float x)
    {
        vector.x = x;
        return vector;
    }
}
