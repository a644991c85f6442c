// Stand-in for the NGUI plug-in: TweenScale, a scale tween (its end points are kept; the scale is not changed).
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;

    public Vector3 to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = go.GetComponent<TweenScale>();
        if (comp == null)
            comp = go.AddComponent<TweenScale>();
        comp.from = go.transform.localScale;
        comp.to = scale;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }
}
