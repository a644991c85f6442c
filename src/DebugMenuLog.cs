/*
 * A debug log panel reached through a static Instance that is found in the scene on first access
 * and cached. Awake hides the text label, and the Text property reads and writes the label,
 * returning an empty string when no label is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuLog : MonoBehaviour {

	public Text TextLabel;
  public int LogCount = 10;
  private List<string> m_strings;
  private int m_currentIndex;

  private static DebugMenuLog m_instance;
  public static DebugMenuLog Instance
  {
    get
    {
      if (m_instance == null)
      {
        // Returns null when no such object exists; the lookup is repeated on later accesses until
        // one is found.
        m_instance = GameObject.FindObjectOfType<DebugMenuLog>();
      }
      return m_instance;
    }
  }

  private string Text { get {
      if (TextLabel != null)
      {
        return TextLabel.text;
      }
      return string.Empty;
    } set {
      if (TextLabel != null)
      {
        TextLabel.text = value;
      }
    } }

  void Awake()
  {
    if (TextLabel != null)
    {
      TextLabel.gameObject.SetActive(false);
    }
  }

  public void Log (string text)
  {
    
  }

  public void SetNextLog()
  {
  }

  public void SetPreviousLog()
  {
  }

}
