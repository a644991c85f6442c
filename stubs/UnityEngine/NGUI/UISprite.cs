// Stand-in for the NGUI plug-in: UISprite, an atlas sprite widget (its sprite name is kept).
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
