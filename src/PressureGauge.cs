using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spins a needle to a random multiplier zone, lights that zone and fires trigger names of the form
/// "segmentNN" built from ZoneStyle.Segment (segment 2 gives "segment02").
/// </summary>
[RequireComponent(typeof(AdBoostController))]
public class PressureGauge : MonoBehaviour
{
    [Serializable]
    public class Zone
    {
        // Mandatory references to Text on the Multiplier Chip
        public Text MultiplierText;

        // Mandatory references to the zone arrays
        public Image[] Colourables;

        // Colour gradient control
        public GameObject Glow;

        // Angles are specified in degrees
		[Tooltip("In degrees")]
        public float FromAngle;

		[Tooltip("In degrees")]
        public float ToAngle;

        // Current multiplier
        public int BaseMultiplier = 1;
        /// <summary>
        /// Set by SetWheelType to 1 on an augmented wheel and 0 otherwise, so a base 3x zone reads
        /// 4x when augmented.
        /// </summary>
        public int BonusMultiplier { get; set; }
        public int Multiplier { get { return BaseMultiplier + BonusMultiplier; } }
    }

    /// <summary>
    /// Looked up by Multiplier and WheelType from a Zone, or by Segment and WheelType from segment
    /// components.
    /// </summary>
    [Serializable]
    public class ZoneStyle
    {
        //optional wheel type, if you dont want to make specifc wheel types you can use just use the colorable array
        public WheelType WheelType;

        //multiplier
        public int Multiplier;
    	public int Segment;

        //colour to show if this is the current top value triggered
        public Color Colour;
    }

    public enum WheelType
    {
        Regular,
        Augmented
    }

    [Header("Zone Styles")]
    public ZoneStyle[] ZoneStyles;
    public Color ActiveMultiplierColour;
    public Color InactiveMultiplierColour;

    [Header ("Zone Data")]
    /**
     * The array of zone objects associated with this gauge.
     **/
    public Zone[] ZoneData;

    [Header("Animation Parameters")]
    /**
     * The gauge's arrow/indicator, which will be rotated during the animation.
     **/
    public Transform Arrow;

    /**
     * The animator component that controls the segment and spin animations.
     **/
    public Animator Animator;

    /**
     * An animation curve dictating the spin's speed: from an initial reaccelerated
     * state to an exponential deceleration.
     **/
    public AnimationCurve AnimationCurve;

    /**
     * The time over which to perform the animation.
     **/
    public float AnimationTime;

    /**
     * The number of times the gauge needle will spin
     **/
    public int AnimationNumSpins;

    /**
     * The gauge's start angle.
     **/
    public float StartAngle;

    /**
     * The padding around the angle extremities, preventing ambiguity.
     **/
    public float AnglePadding;

    /// <summary>
    /// On the first spin the zone whose shown Multiplier equals this is forced, BonusMultiplier
    /// included.
    /// </summary>
    public int NUFTargetMultiplier = 4;

    /**
     * Designates how long has passed since the gauge was triggered.
     **/
    private float ElapsedTime
    {
        get;
        set;
    }

    /**
     * The target zone selected on starting the animation.
     **/
    public Zone ChosenZone
    {
    	get;
    	private set;
    }

    /**
     * The target arrow angle (/mod 360) selected on starting the animation.
     **/
    private float ChosenEndAngle
    {
    	get; 
    	set;
    }
        
    /**
     * Callbacks for external classes to retrieve segment / wheel changes
     **/
    public Action<int> OnSegmentActivated;

    public Action<ZoneStyle[], WheelType> OnWheelTypeChanged;

    /// <summary>
    /// Defaults to Regular until SetWheelType is called.
    /// </summary>
    private WheelType CurrentWheelType
    {
        get;
        set;
    }

    /// <summary>
    /// Once true, OnEnable takes the replay branch and only re-fires the segment trigger instead of
    /// resetting the wheel.
    /// </summary>
    private bool MultiplierSet
    {
        get;
        set;
    }

    /**
     * Sets initial data.
     **/
    private void OnEnable()
    {
    	// Reset time so that move calls aren't made afterwards
    	ElapsedTime = -1.0f;
    	// Null until StartAnimation picks a zone; Update relies on ElapsedTime staying negative
    	// until then.
    	ChosenZone = null;
    	
        // Activate zones
        if(!MultiplierSet)
        {
            Arrow.localRotation = Quaternion.Euler(0.0f, 0.0f, StartAngle);
            // The reset runs before the subscription, so the listener sees a clean wheel.
            ResetWheelState();

            // Called once here to catch a multiplier that is already active; it removes itself
            // from the event before looping, so the line below re-adds it and avoids a double
            // subscription.
            OnMultiplierChanged();

            AdBoostManager AdManager = AdBoostManager.Instance;
            AdManager.onMultiplierChanged += OnMultiplierChanged;
            
            if(AdManager.CurrentMultiplier > 1)
            {
                foreach(Zone z in ZoneData)
                {
                    if(z.Multiplier == AdManager.CurrentMultiplier)
                    {
                        // Padding keeps the needle inside the zone rather than on its border with
                        // the next.
                        Arrow.localRotation = Quaternion.Euler(0, 0, z.FromAngle + AnglePadding);
                        break;
                    }
                }
            }
        }
        else
        {
            AdBoostManager adManager = AdBoostManager.Instance;

            for(int i = 0; i < ZoneStyles.Length; ++i)
            {
                ZoneStyle style = ZoneStyles[i];

                if(adManager.CurrentMultiplier == style.Multiplier && style.WheelType == CurrentWheelType)
                {
                    // D2 formatting pads the segment number to two digits to match the animator
                    // trigger names.
                    string trigger = string.Format("segment{0:D2}", style.Segment);
                    Animator.SetTrigger(trigger);
                    break;
                }
            }
        }

        if(AdBoostManager.Instance.CurrentMultiplier > 1)
        {
        	// Play glow/ status active idle animation if multiplier >1 active
            Animator.Play("gauge_active_complete_idle");
        }
    }

    private void OnMultiplierChanged()
    {
        AdBoostManager AdManager = AdBoostManager.Instance;
        AdManager.onMultiplierChanged -= OnMultiplierChanged;

        for(int i = 0; i < ZoneData.Length; ++i)
        {
            Zone z = ZoneData[i];

            // Only the first matching zone is lit, and only while no multiplier has been set yet.
            if(AdManager.CurrentMultiplier == z.Multiplier && !MultiplierSet)
            {
                MultiplierSet = true;
                z.Glow.SetActive(true);
                z.MultiplierText.color = ActiveMultiplierColour;

                ZoneStyle style = GetZoneStyle(z, CurrentWheelType);
                if(style != null)
                {
                    string trigger = string.Format("segment{0:D2}", style.Segment);
                    Animator.SetTrigger(trigger);
                }

                break;
            }
        }
    }

    private void ResetWheelState()
    {
        // Deactivate zones.
        for (int i = 0; i < ZoneData.Length; i++) 
        {
        	Zone z = ZoneData[i];
        	
        	// Deactivate the glow
        	z.Glow.SetActive (false);
        	
            // Reset the multiplier colour
            z.MultiplierText.color = InactiveMultiplierColour;
        }

        // Reset animators
        Animator.Play("gauge_setup");
        Animator.Play("gauge_segments_empty");
    }

    private void SetGlowState(bool enabled)
    {
        for (int i = 0; i < ZoneData.Length; i++) 
        {
            Zone z = ZoneData[i];
            z.Glow.SetActive(enabled);
        }
    }

    /**
     * Starts the arrow animation.
     **/
    public void StartAnimation()
    {
        // Reset everything
        OnEnable();

        // Pick zone.
        // First time use, guarantee to pick 4x
        if(!AdBoostManager.Instance.HasSpunWheelOnce)
        {
            foreach(Zone z in ZoneData)
            {
                if(z.Multiplier == NUFTargetMultiplier)
                {
                    ChosenZone = z;
                    break;
                }
            }
        }

        // Later spins, and a first spin on a wheel with no such zone, pick at random.
        if(ChosenZone == null)
        {
            ChosenZone = ZoneData.GetRandom();
        }

        // Select ending state.
        ChosenEndAngle = AnimationNumSpins * 360f + UnityEngine.Random.Range(ChosenZone.FromAngle + AnglePadding, ChosenZone.ToAngle - AnglePadding);

        // Set time so that animation occurs
        ElapsedTime = 0.0f;

        // Start the play stuff
        Animator.Play("gauge_setup");
        Animator.Play("gauge_segments_empty");

        Animator.SetTrigger ("gauge_activate");

        // Stale segment triggers from a previous spin are cleared so they cannot fire after the
        // new activation.
        Animator.ResetTrigger("segment01");
        Animator.ResetTrigger("segment02");
        Animator.ResetTrigger("segment03");

        ResetWheelState();
        // All glows are on during the spin and switched off at the end, except the chosen zone's.
        SetGlowState(true);
    }
    
    /**
     * Performs the animation if required.
     **/
    void Update()
    {
        // Skip processing if not yet triggered
        if (ElapsedTime < 0.0f)
            return;

        // Animates the arrow and plays the pop over time.
        ElapsedTime += Time.deltaTime;

        // Positional animation.
        float progression = Mathf.Clamp(ElapsedTime / AnimationTime, 0.0f, 1.0f);
        // The curve maps clamped time to an interpolation weight, so its shape sets the easing; a
        // value of 1 at the end lands exactly on ChosenEndAngle.
        float value = AnimationCurve.Evaluate(progression);
        float angle = Mathf.Lerp(StartAngle, ChosenEndAngle, value);
        
        Arrow.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);

        // Animation end
        if (ElapsedTime >= AnimationTime)
        {
            // Finish it off!
            AdBoostManager.Instance.HasSpunWheelOnce = true;
            ElapsedTime = -1.0f;
            // Storing the end angle modulo 360 makes the next spin start from where the needle
            // stopped rather than unwinding the extra turns.
            StartAngle = NormaliseAngle(ChosenEndAngle);
            
            Animator.SetTrigger("gauge_activate_complete");

            // GetZoneStyle returns null when no style matches, and the Segment access would then
            // throw.
            ZoneStyle style = GetZoneStyle(ChosenZone, CurrentWheelType);
            string trigger = string.Format("segment{0:D2}", style.Segment);
            Animator.SetTrigger(trigger);

            SetGlowState(false);

            ChosenZone.MultiplierText.color = ActiveMultiplierColour;
            ChosenZone.Glow.SetActive(true);
         
            // Callbacks
            if(OnSegmentActivated != null)
            {
                OnSegmentActivated(style.Segment);
            }

            // Enable last actions
        	var adController = GetComponent<AdBoostController>();
        	if(adController != null)
        	{
        		adController.OnAnimationComplete();
                // The sound plays only when an AdBoostController is found, which RequireComponent
                // provides.
                SoundManager.Instance.PlaySoundType(ClickerSound.wheelBigWin, 0.225f, true, true);
            }
        }
    }

    /**
     * Ensures this angle is not above 360, or below 0.
     **/
    private float NormaliseAngle(float angle)
    {
    	// Offset the angle itself if negative about center
    	if(angle < 0)
    	{
    		// A single +360 only corrects angles down to -360; the modulo then keeps positive
    		// values in [0, 360).
    		angle += 360f;
    	}

    	// Modulate so the outcome is within [0, 360)
    	angle %= 360f;
        return angle;
    }

    public void SetWheelType()
    {
        SetWheelType(ClickerGameController.Instance.HasBought4xWheel ? WheelType.Augmented : WheelType.Regular);
    }

    public void SetWheelType(WheelType type)
    {
        CurrentWheelType = type;
        for(int i = 0; i < ZoneData.Length; ++i)
        {
            Zone zone = ZoneData[i];

            // Zone is augmented if wheel is augmented
            zone.BonusMultiplier = CurrentWheelType == WheelType.Augmented ? 1 : 0;
            // Rich-text size tag shrinks the "x" suffix; a base 2 zone on an augmented wheel shows
            // "3x".
            zone.MultiplierText.text = string.Format("{0}<size=30>x</size>", zone.Multiplier);

            ZoneStyle style = GetZoneStyle(zone, CurrentWheelType);
            if(style != null)
            {
                for(int k = 0; k < zone.Colourables.Length; ++k)
                {
                    zone.Colourables[k].color = style.Colour;
                }
            }
        }

        // Tell external listeners the wheel type changed
        if(OnWheelTypeChanged != null)
        {
            OnWheelTypeChanged(ZoneStyles, CurrentWheelType);
        }
    }

    public ZoneStyle GetZoneStyle(Zone zone, WheelType wheel)
    {
        for(int i = 0; i < ZoneStyles.Length; ++i)
        {
            if(ZoneStyles[i].Multiplier == zone.Multiplier && ZoneStyles[i].WheelType == wheel)
            {
                return ZoneStyles[i];
            }
        }

        return null;
    }
}
