// Stand-in for the NGUI plug-in: UIWidget, the base of the NGUI widgets (settings kept, nothing drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    protected Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}
