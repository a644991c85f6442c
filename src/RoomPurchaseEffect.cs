/*
 * Purchase effect driven by animation events. Trigger reparents the effect's parent object, stores
 * the controller and fires "tap"; the On...Event methods are then called from the animation. When
 * upgrade is set, the upgrade event starts "upgrade_rarity" instead of notifying the controller.
 * The next finish event only clears that flag; a later finish either destroys the parent or
 * returns the effect to the manager's pool.
 */
using UnityEngine;

public class RoomPurchaseEffect : MonoBehaviour
{
	public ClickerConstants.Rarity	Rarity;

	public LevelupObjectController	LevelupObject	{ get; private set; }

	private LevelUpObjectManager	m_manager;
	private	bool					m_upgradeRarity = false;
	private	Animator				m_animator;

    public bool                     DestroyOnFinish { get; set; }

    /// <summary>
    /// Must be called before a finish event takes the pool path.
    /// </summary>
    public void	Initialise(LevelUpObjectManager manager)
	{
		m_manager = manager;
	}

	public void	Trigger(Transform parent, LevelupObjectController level, bool upgrade)
	{
		// Moves this object's parent rather than itself, so the effect must sit one level below
		// its root.
		transform.parent.SetParent(parent, false);
		LevelupObject       = level;
		m_upgradeRarity     = upgrade;

		m_animator = GetComponent<Animator>();
		if (m_animator != null)
		{
			m_animator.SetTrigger("tap");
		}
	}

	/// <summary>
	/// Returns animator layers 0 and 1 to "setup" and clears both triggers so a pooled effect
	/// starts clean; it uses the animator cached by Trigger, so it does nothing before the first
	/// Trigger.
	/// </summary>
	public void	Reset()
	{
		if (m_animator != null)
		{
			m_animator.Play("setup", 0);
			m_animator.Play("setup", 1);
			m_animator.ResetTrigger("tap");
			m_animator.ResetTrigger("upgrade_rarity");
		}
	}

	public void OnUnlockEvent()
	{
   		if (LevelupObject)
   		{
   			LevelupObject.OnUnlockEvent();
   		}
	}

	public void OnUpgradeEvent()
	{
		if (m_upgradeRarity)
		{
			var animator = GetComponent<Animator>();
			if (animator != null)
			{
				animator.SetTrigger("upgrade_rarity");
			}
		}
		else if (LevelupObject)
   		{
   			LevelupObject.OnUpgradeEvent();
   		}
	}

	/// <summary>
	/// A rarity change also calls the controller's upgrade handler.
	/// </summary>
	public void OnRarityChangeEvent()
	{
		if (LevelupObject)
  		{
  			LevelupObject.OnUpgradeEvent();
  		}
	}

	public void	OnDestroyEvent()
	{
		// Destroys the parent, which takes this effect with it.
		Destroy(transform.parent.gameObject);
	}

	public void	OnFinishEvent()
	{
		// Flag check that stops the event from messing with the internal state...
		if (m_upgradeRarity)
		{
			m_upgradeRarity = false;
		}
		else if (DestroyOnFinish)
		{
			OnDestroyEvent();
		}
		else
		{
			m_manager.ReturnEffectToPool(this);
		}
	}
}
