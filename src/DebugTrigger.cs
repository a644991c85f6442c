/*
 * A debug trigger object, which needs a VisualContent on the same object. It activates itself in
 * Awake, becomes invisible and disabled in Start, and can count the touches that have not yet
 * ended.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(VisualContent))]
public class DebugTrigger : MonoBehaviour
{
  private const int Threshold = 4;

  public event Action<bool> OnDebugMenuEnabled;

  private int NumFingers { get; set; }
  private bool Enabled { get; set; }

  void Awake()
  {
    gameObject.SetActive(true);
  }

  void Start ()
  {
    gameObject.SetVisible(false);
    Enabled = false;
  }

  void Update ()
  {
  }

  public void RefreshAll()
  {
  }

  private int GetNumFingers()
  {
    int num = 0;
    foreach( var t in Input.touches )
    {
      // Ended and canceled touches are not counted as fingers on the screen.
      if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
      {
        continue;
      }
      ++num;
    }

    return num;
  }
}
