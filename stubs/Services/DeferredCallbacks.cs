// Stand-in for the outside services' own threads: their late answers run on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class DeferredCallbacks : MonoBehaviour
{
    private static DeferredCallbacks s_instance;

    private List<Action> m_pending = new List<Action>();

    /// <summary>
    /// Runs the action in the next frame's Update, after the caller has returned.
    /// </summary>
    public static void NextFrame(Action action)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("DeferredCallbacks");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<DeferredCallbacks>();
        }
        s_instance.m_pending.Add(action);
    }

    private void Update()
    {
        List<Action> due = m_pending;
        m_pending = new List<Action>();
        foreach (Action action in due)
        {
            action();
        }
    }
}
