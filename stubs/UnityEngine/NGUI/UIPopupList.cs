// Stand-in for the NGUI plug-in: UIPopupList, a drop-down list (its items and value are kept).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();

    [SerializeField]
    private string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set { mSelectedItem = value; }
    }
}
