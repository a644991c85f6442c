// Stand-in for the NGUI plug-in: UILabel, a text widget (its text is kept).
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField]
    private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
