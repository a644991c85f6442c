// Stand-in for the NGUI plug-in: UITweener, the base of the NGUI tweens (settings kept; nothing is tweened).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;

    public float duration = 1f;

    public float delay;
}
