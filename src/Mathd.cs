/// <summary>
/// Math helpers for doubles, as Mathf has them for floats.
/// </summary>
public static class Mathd
{
    public static double Abs(double value)
    {
        return System.Math.Abs(value);
    }
}
