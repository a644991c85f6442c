/*
 * Links a room's UI to its level-up controller and its 3D content. On Awake it finds the animator
 * and props under Locator and subscribes to the controller's level and purchase events. Purchase
 * changes play the 3D clip and notify listeners on RefreshCharacters. Level changes refresh the
 * rarity listeners and idle triggers and fire the upgrade animations and sounds. When a
 * RoomCullIfOffscreen sits on the same object, each time the room becomes visible the OnEnable
 * refresh runs again.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
	public Transform			        Locator;
    public LevelupObjectController      Controller;

    public Animator                     AnimatorUI;

	public Transform					EnvironmentOverlay;

	[SerializeField]
	private Sector						m_sector;
	[SerializeField]
	private int							m_roomIndex;

    public Sector				Sector		{ get { return m_sector; } }
    public int					RoomIndex   { get { return m_roomIndex; } }

    public Animator             Animator3D  { get; private set; }
    public RoomProps            Props       { get; private set; }

    public int                  NumCharacters { get; set; }

    public System.Action<GameLevel>	RefreshRarity;
    public System.Action<bool>		RefreshCharacters;

    void	Awake()
    {
	    // Locator, Controller and AnimatorUI must be assigned; the 3D animator and the props are
	    // optional and may be null.
	    Animator3D = Locator.GetComponentInChildren<Animator>();
        Props = Locator.GetComponentInChildren<RoomProps>();

        Controller.OnGameLevelChanged       += OnGameLevelChanged;
	    Controller.OnPurchaseStateChanged	+= OnPurchaseStateChanged;

		// Incase the room is disabled for this initial stage, do all the initial stuff, at the appropriate time.
		var roomCull = GetComponent<RoomCullIfOffscreen>();
		if (roomCull != null)
		{
			roomCull.OnActiveStateChanged += OnActiveStateChanged;
		}
    }

	private void OnActiveStateChanged(bool active)
	{
		if (active)
		{
			OnEnable();
		}
	}

    void OnEnable()
    {
	    // Applies the current purchase state so the visuals match even if no event arrived while
	    // the room was disabled.
	    OnPurchaseStateChanged(Controller.IsPurchased);
		RefreshRarities();
    }

    /// <summary>
    /// Overrides the sector and room index that are otherwise serialized values.
    /// </summary>
    public void	Initialise(Sector sector, int roomIndex)
    {
	    m_sector        = sector;
	    m_roomIndex     = roomIndex;
    }

    void	OnGameLevelChanged(GameLevel previous, GameLevel current, bool isReloading)
    {
		RefreshRarities();

		// No upgrade effects on the first level assignment, when previous is null, or when the
		// level object is unchanged.
		if (previous != null && previous != current)
		{
	    	if (previous.rarity != current.rarity)
	    	{
				// A rarity change takes precedence, so the rarity and star triggers never fire
				// together.
				AnimatorUI.SetTrigger("UpgradeRarity");
				// Sounds are skipped while reloading, but the trigger above still fires; the sound
				// follows DisplayLevel, and Bronze plays none.
				if (!isReloading)
				{
					switch (Controller.DisplayLevel.rarity)
					{
					case ClickerConstants.Rarity.Silver:
						SoundManager.Instance.PlaySoundType(ClickerSound.silverUpgrade, 0.1f);
						break;
					case ClickerConstants.Rarity.Gold:
						SoundManager.Instance.PlaySoundType(ClickerSound.goldUpgrade, 0.1f);
						break;
					case ClickerConstants.Rarity.Platinum:
						SoundManager.Instance.PlaySoundType(ClickerSound.platinumUpgrade, 0.1f);
						break;
					}
				}
	    	}
			else if (current.starCount > previous.starCount)
			{
				AnimatorUI.SetTrigger("UpgradePip");
			}
		}
    }

	/// <summary>
	/// Listeners receive DisplayLevel, then one of the three idle triggers is set and the other two
	/// are reset so a stale trigger cannot fire later.
	/// </summary>
	public void RefreshRarities()
	{
		if (RefreshRarity != null)
		{
			RefreshRarity(Controller.DisplayLevel);
		}

		// If the animator hasn't been initialized, don't refresh the animator values...
		if (!AnimatorUI.isInitialized) return;

		if (Controller.DisplayLevel.rarity == ClickerConstants.Rarity.Gold)
		{
			AnimatorUI.ResetTrigger("NoIdle");
			AnimatorUI.ResetTrigger("PlatinumIdle");
			AnimatorUI.SetTrigger("GoldIdle");
		}
		else if (Controller.DisplayLevel.rarity == ClickerConstants.Rarity.Platinum)
		{
			AnimatorUI.ResetTrigger("NoIdle");
			AnimatorUI.ResetTrigger("GoldIdle");
			AnimatorUI.SetTrigger("PlatinumIdle");
		}
		else
		{
			AnimatorUI.ResetTrigger("GoldIdle");
			AnimatorUI.ResetTrigger("PlatinumIdle");
			AnimatorUI.SetTrigger("NoIdle");
		}
	}

	private	void	OnPurchaseStateChanged(bool isPurchased)
	{
		// Animation
		if (Animator3D != null)
		{
			string  clip = isPurchased ? "active" : "inactive";
			Animator3D.Play(clip);
		}

		if (RefreshCharacters != null)
		{
			RefreshCharacters(isPurchased);
		}

		// Rarity visuals are refreshed only on purchase; unpurchasing leaves them as they were.
		if (isPurchased)
		{
			RefreshRarities();
		}
	}
}
