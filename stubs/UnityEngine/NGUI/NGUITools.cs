// Stand-in for the NGUI plug-in: NGUITools, its helper functions.
using UnityEngine;

public static class NGUITools
{
    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}
