/*
 * Replaces the standard Button tint with swapping child GameObjects: each selection state turns
 * one assigned object on and the rest off. A separate set of call-to-action objects is used while
 * the CTA flag is set. A ready animation can run on top of any state and is restarted after each
 * transition while ready. Unassigned state objects are skipped, so any of them may be left empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DCButton : Button
{
    public GameObject m_Normal;
    public GameObject m_Highlighted;
    public GameObject m_Pressed;
    public GameObject m_Disabled;
    public GameObject m_NormalCTA;
    public GameObject m_HighlightedCTA;
    public GameObject m_PressedCTA;
    public Animation m_readyAnimation;
    public GameObject[] m_readyOnlyObjects;

    [SerializeField]
    private bool m_IsCTA = false;
    /// <summary>
    /// Setting this redraws at once for the current selection state, so a CTA change shows without
    /// waiting for a pointer event.
    /// </summary>
    public bool CallToActionEnabled
    {
        get { return m_IsCTA; }
        set
        {
            m_IsCTA = value;
            DoStateTransition(currentSelectionState, true);
        }
    }

    private bool m_IsReady = false;
    public bool ReadyEnabled
    {
        get { return m_IsReady; }
        set
        {
            if (m_readyAnimation != null)
            {
                // Restarts the animation only on a false-to-true change; setting true again while
                // already ready leaves a running animation alone.
                if (value == true && m_IsReady != value)
                {
                    m_readyAnimation.Stop();
                    m_readyAnimation.Play();
                }

                if (value == false && m_IsReady != value)
                {
                    // Sampling the clip at time 0 onto m_Normal puts the animated properties back
                    // to their first-frame values before stopping, then the ready-only objects are
                    // hidden.
                    m_readyAnimation.clip.SampleAnimation(m_Normal, 0);
                    m_readyAnimation.Stop();
                    if (m_readyOnlyObjects != null)
                    {
                        foreach (GameObject go in m_readyOnlyObjects)
                        {
                            go.SetActive(false);
                        }
                    }
                }
            }

            // The flag is stored even when no animation is assigned.
            m_IsReady = value;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        switch (state)
        {
            // Disabled shows m_Disabled whatever the CTA flag is; there is no CTA disabled object.
            case SelectionState.Disabled:
                EnableGameObject(m_Normal, false);
                EnableGameObject(m_Highlighted, false);
                EnableGameObject(m_Pressed, false);
                EnableGameObject(m_Disabled, true);
                EnableGameObject(m_NormalCTA, false);
                EnableGameObject(m_HighlightedCTA, false);
                EnableGameObject(m_PressedCTA, false);
                break;
            case SelectionState.Highlighted:
                // When no highlighted object is assigned for the active style, the matching normal
                // object stays on instead; for example, CTA on with m_HighlightedCTA null shows
                // m_NormalCTA.
                EnableGameObject(m_Normal, m_IsCTA == false && m_Highlighted == null);
                EnableGameObject(m_Highlighted, m_IsCTA == false && m_Highlighted != null);
                EnableGameObject(m_Pressed, false);
                EnableGameObject(m_Disabled, false);
                EnableGameObject(m_NormalCTA, m_IsCTA == true && m_HighlightedCTA == null);
                EnableGameObject(m_HighlightedCTA, m_IsCTA == true && m_HighlightedCTA != null);
                EnableGameObject(m_PressedCTA, false);
                break;
            case SelectionState.Normal:
                EnableGameObject(m_Normal, m_IsCTA == false);
                EnableGameObject(m_Highlighted, false);
                EnableGameObject(m_Pressed, false);
                EnableGameObject(m_Disabled, false);
                EnableGameObject(m_NormalCTA, m_IsCTA == true);
                EnableGameObject(m_HighlightedCTA, false);
                EnableGameObject(m_PressedCTA, false);
                break;
            case SelectionState.Pressed:
                EnableGameObject(m_Normal, false);
                EnableGameObject(m_Highlighted, false);
                EnableGameObject(m_Pressed, m_IsCTA == false);
                EnableGameObject(m_Disabled, false);
                EnableGameObject(m_NormalCTA, false);
                EnableGameObject(m_HighlightedCTA, false);
                EnableGameObject(m_PressedCTA, m_IsCTA == true);
                break;
        }

        // Re-plays the ready animation if it has stopped, so entering any state while ready keeps
        // it running.
        if (m_readyAnimation != null && m_IsReady == true && m_readyAnimation.isPlaying == false)
        {
            m_readyAnimation.Stop();
            m_readyAnimation.Play();
        }
    }

    private void EnableGameObject(GameObject go, bool enable)
    {
        if (go != null)
        {
            go.SetActive(enable);
        }
    }
}
