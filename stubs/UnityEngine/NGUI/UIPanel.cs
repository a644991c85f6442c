// Stand-in for the NGUI plug-in: UIPanel, the container that draws NGUI widgets (its alpha is kept).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField]
    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
