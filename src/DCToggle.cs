/*
 * Extends Toggle the way DCButton extends Button, with separate on and off sets of state objects
 * for both the plain and call-to-action styles. The object shown is chosen from isOn, the CTA flag
 * and the selection state. A value-changed listener added in Awake redraws when isOn changes,
 * including changes made from code. A click also raises the extra m_onClick event. The ready
 * animation behaves as in the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DCToggle : Toggle {
	
	public GameObject m_NormalOff;
	public GameObject m_HighlightedOff;
	public GameObject m_PressedOff;
	public GameObject m_DisabledOff;
	
	public GameObject m_NormalOn;
	public GameObject m_HighlightedOn;
	public GameObject m_PressedOn;
	public GameObject m_DisabledOn;
	
	public GameObject m_NormalOffCTA;
	public GameObject m_HighlightedOffCTA;
	public GameObject m_PressedOffCTA;
	
	public GameObject m_NormalOnCTA;
	public GameObject m_HighlightedOnCTA;
	public GameObject m_PressedOnCTA;
	
	public Animation m_readyAnimation;
	public GameObject[] m_readyOnlyObjects;

    [SerializeField]
    private bool m_IsCTA = false;
    public bool CallToActionEnabled
    {
        get { return m_IsCTA; }
        set
        {
            m_IsCTA = value;
            DoStateTransition(currentSelectionState, true);
        }
    }

    /// <summary>
    /// The last isOn value seen by InternalUpdateOnOffState, seeded in Awake so that the first real
    /// change is detected.
    /// </summary>
    private bool m_internalIsOn;

    // Action added for handling OnValueChanged so we can redraw
    // visual state when programatically setting isOn
    protected override void Awake()
	{
		base.Awake ();
		
		onValueChanged.AddListener( InternalUpdateOnOffState );
		
		m_internalIsOn = isOn;
	}
	
	private bool m_IsReady = false;
	public bool ReadyEnabled
	{
		get { return m_IsReady; }
		set 
		{
			if( m_readyAnimation != null )
			{
				if( value == true && m_IsReady != value )
				{
					m_readyAnimation.Stop();
					m_readyAnimation.Play();
				}

				if( value == false && m_IsReady != value )
				{
					m_readyAnimation.clip.SampleAnimation( m_NormalOff, 0 );
					m_readyAnimation.Stop();
					if( m_readyOnlyObjects != null )
					{
						foreach( GameObject go in m_readyOnlyObjects )
						{
							go.SetActive( false );
						}
					}
				}
			}

			m_IsReady = value;
		}
	}

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // Every state object except m_NormalOff is switched off first. EnableGameObject below only
        // ever turns objects on, so each case just sets what should be visible.
        DisableGameObject
        (
            m_HighlightedOff,
            m_PressedOff,
            m_DisabledOff,
            m_NormalOn,
            m_HighlightedOn,
            m_PressedOn,
            m_DisabledOn,
            m_NormalOffCTA,
            m_HighlightedOffCTA,
            m_PressedOffCTA,
            m_NormalOnCTA,
            m_HighlightedOnCTA,
            m_PressedOnCTA
        );

        // Decides m_NormalOff's final state, which is set once after the switch instead of being
        // turned off with the others and back on.
        bool doOffFirst = false;

        switch (state)
        {
            case SelectionState.Disabled:
                // m_DisabledOff also serves as the on-state disabled look when no m_DisabledOn is
                // assigned.
                EnableGameObject(m_DisabledOff, !isOn || m_DisabledOn == null);
                EnableGameObject(m_DisabledOn, isOn);
                break;
            case SelectionState.Highlighted:
                // With no m_HighlightedOff, a plain off highlight falls back to m_NormalOff
                // through this flag; the other highlight lines fall back to their normal object
                // the same way.
                doOffFirst = !isOn && !m_IsCTA && m_HighlightedOff == null;
                EnableGameObject(m_HighlightedOff, !isOn && !m_IsCTA && m_HighlightedOff != null);
                EnableGameObject(m_NormalOffCTA, !isOn && m_IsCTA && m_HighlightedOffCTA == null);
                EnableGameObject(m_HighlightedOffCTA, !isOn && m_IsCTA && m_HighlightedOffCTA != null);
                EnableGameObject(m_NormalOn, isOn && !m_IsCTA && m_HighlightedOn == null);
                EnableGameObject(m_HighlightedOn, isOn && !m_IsCTA && m_HighlightedOn != null);
                EnableGameObject(m_NormalOnCTA, isOn && m_IsCTA && m_HighlightedOnCTA == null);
                EnableGameObject(m_HighlightedOnCTA, isOn && m_IsCTA && m_HighlightedOnCTA != null);
                break;
            case SelectionState.Normal:
                doOffFirst = !isOn && !m_IsCTA;
                EnableGameObject(m_NormalOffCTA, !isOn && m_IsCTA);
                EnableGameObject(m_NormalOn, isOn && !m_IsCTA);
                EnableGameObject(m_NormalOnCTA, isOn && m_IsCTA);
                break;
            // Pressed has no fallback, so an unassigned pressed object leaves nothing of that
            // style visible.
            case SelectionState.Pressed:
                EnableGameObject(m_PressedOff, !isOn && !m_IsCTA);
                EnableGameObject(m_PressedOffCTA, !isOn && m_IsCTA);
                EnableGameObject(m_PressedOn, isOn && !m_IsCTA);
                EnableGameObject(m_PressedOnCTA, isOn && m_IsCTA);
                break;
        }

        if (m_NormalOff != null)
        {
            m_NormalOff.SetActive(doOffFirst);
        }

        if (m_readyAnimation != null && m_IsReady == true && m_readyAnimation.isPlaying == false)
        {
            m_readyAnimation.Stop();
            m_readyAnimation.Play();
        }
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // m_onClick is invoked after the base handling on every pointer click that reaches this
        // method, with no button or interactable check of its own.
        base.OnPointerClick(eventData);

        if(m_onClick != null)
        {
            m_onClick.Invoke();
        }
    }

    private void DisableGameObject(params GameObject[] gos)
	{
		foreach( GameObject go in gos )
		{
			if( go != null )
				go.SetActive(false);
		}
	}

	private void EnableGameObject( GameObject go, bool enable )
	{
		// Only activates; a false argument does nothing and leaves the object as DisableGameObject
		// set it.
		if( go != null && enable == true )
			go.SetActive( enable );
	}
	
	private void InternalUpdateOnOffState( bool isOn )
	{
        // The parameter shadows the isOn property; this redraws only when it differs from the last
        // recorded value, then records it.
        if (isOn != m_internalIsOn)
        {
            DoStateTransition(currentSelectionState, true);
        }

        m_internalIsOn = isOn;
	}

    /// <summary>
    /// Extra click event, raised from OnPointerClick in addition to the toggle's own
    /// onValueChanged.
    /// </summary>
    public UnityEngine.UI.Button.ButtonClickedEvent m_onClick;
}
