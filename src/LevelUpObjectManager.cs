using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the rooms: gives them their "Games" rows and the level table, drives each one every frame,
/// times their cycles, holds the perks bought for them and saves them under "LevelupObjectData".
/// </summary>
public class LevelUpObjectManager : MonoBehaviour
{
    /// <summary>
    /// A cycle counts as run out within this many seconds of its end, so rounding of the frame step
    /// does not cost a room a frame.
    /// </summary>
    const double ClickTimerTolerance = 0.001;

    public delegate void DataUpdate();
    public event DataUpdate onDataUpdate;

    /// <summary>
    /// The venues in scene order; each one's Items are the rooms under it.
    /// </summary>
    public List<CasinoController> listControllers = new List<CasinoController>();
    public List<LevelupObjectController> objectControllers = new List<LevelupObjectController>();

    /// <summary>
    /// Played on a room's first purchase; without it the room levels up at once.
    /// </summary>
    public GameObject unlockEffect;

    /// <summary>
    /// Upgrade effect templates, each with its RoomPurchaseEffect on a child, chosen by the effect's
    /// Rarity. A rarity without a template plays no effect.
    /// </summary>
    public GameObject[] upgradeEffects;

    private static LevelUpObjectManager _instance;

    private List<GameLevel> m_gameLevels = new List<GameLevel>();
    private List<DCListItem> m_upgrades = new List<DCListItem>();
    private List<RoomPurchaseEffect> m_effectPool = new List<RoomPurchaseEffect>();

    private double m_clock;
    private Dictionary<LevelupObjectController, double> m_clickTimers = new Dictionary<LevelupObjectController, double>();
    private List<LevelupObjectController> m_expiredTimers = new List<LevelupObjectController>();

    public static LevelUpObjectManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<LevelUpObjectManager>();
            return _instance;
        }
    }

    /// <summary>
    /// The number of rooms bought.
    /// </summary>
    public int GamesUnlocked
    {
        get
        {
            int count = 0;
            for (int i = 0; i < objectControllers.Count; i++)
            {
                if (objectControllers[i].IsPurchased)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Each venue lists the rooms under it, inactive ones included, so a venue page can refresh them
    /// before the game data arrives. The rooms are kept in scene order, venue by venue.
    /// </summary>
    void Awake()
    {
        List<LevelupObjectController> registered = objectControllers;
        objectControllers = new List<LevelupObjectController>();

        for (int i = 0; i < listControllers.Count; i++)
        {
            LevelupObjectController[] rooms = listControllers[i].GetComponentsInChildren<LevelupObjectController>(true);
            listControllers[i].Items = new List<IListItem>(rooms);
            objectControllers.AddRange(rooms);
        }

        for (int i = 0; i < registered.Count; i++)
        {
            Register(registered[i]);
        }
    }

    /// <summary>
    /// Cycles that have run out end before the rooms are driven, so a room starts its next cycle in
    /// the frame its last one ended. The present spawner is told how many rooms are bought.
    /// </summary>
    void Update()
    {
        m_clock += Time.deltaTime;

        foreach (KeyValuePair<LevelupObjectController, double> timer in m_clickTimers)
        {
            if (m_clock >= timer.Value - ClickTimerTolerance)
            {
                m_expiredTimers.Add(timer.Key);
            }
        }

        for (int i = 0; i < m_expiredTimers.Count; i++)
        {
            m_clickTimers.Remove(m_expiredTimers[i]);
            m_expiredTimers[i].OnClickTimerExpired();
        }
        m_expiredTimers.Clear();

        for (int i = 0; i < objectControllers.Count; i++)
        {
            objectControllers[i].UpdateController();
        }

        if (FairieManager.Instance != null)
        {
            FairieManager.Instance.GamesActive = GamesUnlocked;
        }
    }

    public void Register(LevelupObjectController controller)
    {
        if (!objectControllers.Contains(controller))
        {
            objectControllers.Add(controller);
        }
    }

    /// <summary>
    /// Row i of the "Games" sheet goes to room i in scene order.
    /// </summary>
    public void Setup(List<object> gameData)
    {
        if (gameData != null)
        {
            for (int i = 0; i < gameData.Count && i < objectControllers.Count; i++)
            {
                objectControllers[i].SetData(gameData[i] as Dictionary<string, object>);
            }
        }
    }

    /// <summary>
    /// Reads the "GameLevels" sheet, one row a level in ascending order from the starting level 0:
    /// Level, Count (the room count that reaches it), NextCount (where its band ends), Rarity, Stars,
    /// Bonus and Type (the upgrade the bonus goes to when it is above 1).
    /// </summary>
    public void SetupGameLevels(List<object> gameData)
    {
        m_gameLevels = new List<GameLevel>();

        if (gameData != null)
        {
            for (int i = 0; i < gameData.Count; i++)
            {
                Dictionary<string, object> row = gameData[i] as Dictionary<string, object>;
                GameLevel gameLevel = new GameLevel();
                gameLevel.level = JSONTools.ReadInt(row["Level"]);
                gameLevel.xp = JSONTools.ReadInt(row["Count"]);
                gameLevel.nextXp = JSONTools.ReadInt(row["NextCount"]);
                gameLevel.rarity = (ClickerConstants.Rarity)Enum.Parse(typeof(ClickerConstants.Rarity), row["Rarity"].ToString());
                gameLevel.starCount = JSONTools.ReadInt(row["Stars"]);
                gameLevel.bonus = JSONTools.ReadDouble(row["Bonus"]);
                gameLevel.type = (ClickerConstants.UpgradeType)Enum.Parse(typeof(ClickerConstants.UpgradeType), row["Type"].ToString());
                m_gameLevels.Add(gameLevel);
            }
        }
    }

    /// <summary>
    /// The levels above current that count reaches, in ascending order; empty when none.
    /// </summary>
    public List<GameLevel> GetGameLevel(int count, GameLevel current)
    {
        List<GameLevel> levels = new List<GameLevel>();
        for (int i = 0; i < m_gameLevels.Count; i++)
        {
            if (m_gameLevels[i].level > current.level && m_gameLevels[i].xp <= count)
            {
                levels.Add(m_gameLevels[i]);
            }
        }
        return levels;
    }

    /// <summary>
    /// Every level that count reaches, the starting level included; never empty.
    /// </summary>
    public List<GameLevel> GetAllGameLevels(int count)
    {
        List<GameLevel> levels = new List<GameLevel>();
        for (int i = 0; i < m_gameLevels.Count; i++)
        {
            if (m_gameLevels[i].xp <= count)
            {
                levels.Add(m_gameLevels[i]);
            }
        }

        if (levels.Count == 0)
        {
            levels.Add(new GameLevel());
        }
        return levels;
    }

    /// <summary>
    /// What the perks bought give rooms of this topic, counting perks for the topic and for All.
    /// Profit is a percentage and Game a count, both summed from 0; Speed is a factor, multiplied
    /// from 1. Example: Speed perks 2 and 3 give 6.
    /// </summary>
    public double GetMultiplierForTypes(ClickerConstants.TopicType topic, ClickerConstants.UpgradeType type)
    {
        double multiplier = type == ClickerConstants.UpgradeType.Speed ? 1 : 0;

        for (int i = 0; i < m_upgrades.Count; i++)
        {
            DCListItem upgrade = m_upgrades[i];
            if (upgrade.UpgradeType == type &&
                (upgrade.ItemTopic == topic || upgrade.ItemTopic == ClickerConstants.TopicType.All))
            {
                if (type == ClickerConstants.UpgradeType.Speed)
                {
                    multiplier *= upgrade.Reward;
                }
                else
                {
                    multiplier += upgrade.Reward;
                }
            }
        }
        return multiplier;
    }

    /// <summary>
    /// A copy of the perk is kept, since the list cell that was bought is bound to another perk
    /// afterwards.
    /// </summary>
    public void UpgradePurchased(IListItem upgrade)
    {
        DCListItem applied = new DCListItem();
        applied.ObjectId = upgrade.ObjectId;
        applied.ItemTopic = upgrade.ItemTopic;
        applied.UpgradeType = upgrade.UpgradeType;
        applied.Reward = upgrade.Reward;
        m_upgrades.Add(applied);

        if (onDataUpdate != null)
        {
            onDataUpdate();
        }
    }

    public void StartClickTimer(LevelupObjectController controller, float seconds)
    {
        m_clickTimers[controller] = m_clock + seconds;
    }

    public void StopClickTimer(LevelupObjectController controller)
    {
        m_clickTimers.Remove(controller);
    }

    public double AmountEarned(double seconds, bool includeRemainder)
    {
        double amount = 0;
        for (int i = 0; i < objectControllers.Count; i++)
        {
            amount += objectControllers[i].AmountEarned(seconds, includeRemainder);
        }
        return amount;
    }

    public double TotalValuePerSecondForAllGames()
    {
        double value = 0;
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased)
            {
                value += objectControllers[i].ValuePerSecond;
            }
        }
        return value;
    }

    public bool IsAnyGameSuperSpeed()
    {
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased && objectControllers[i].IsSuperSpeed())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first room that has reached the level, or null.
    /// </summary>
    public LevelupObjectController GetObjectControllerWithLevel(int level)
    {
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased && objectControllers[i].CurrentGameLevel.level >= level)
            {
                return objectControllers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The count of all the rooms bought, summed.
    /// </summary>
    public double GetObjectControllerTotalCount()
    {
        double count = 0;
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased)
            {
                count += objectControllers[i].CurrentCount;
            }
        }
        return count;
    }

    /// <summary>
    /// A random bought room that is not in exclude, or null when there is none.
    /// </summary>
    public LevelupObjectController GetRandomPurchasedObjectController(List<LevelupObjectController> exclude)
    {
        List<LevelupObjectController> candidates = new List<LevelupObjectController>();
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased && !exclude.Contains(objectControllers[i]))
            {
                candidates.Add(objectControllers[i]);
            }
        }

        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// The first bought room on the venue being shown, or null.
    /// </summary>
    public LevelupObjectController GetActivePurchasedObjectController()
    {
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (objectControllers[i].IsPurchased && objectControllers[i].gameObject.activeInHierarchy)
            {
                return objectControllers[i];
            }
        }
        return null;
    }

    public void ForceCellUpdates()
    {
        for (int i = 0; i < objectControllers.Count; i++)
        {
            objectControllers[i].UpdateDisplayData();
        }
    }

    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        for (int i = 0; i < objectControllers.Count; i++)
        {
            objectControllers[i].ToDictionary(data);
        }
        return data;
    }

    /// <summary>
    /// Each room takes the entry saved under its ObjectId; a room without one keeps its state.
    /// </summary>
    public void FromDictionary(Dictionary<string, object> data)
    {
        object value = null;
        for (int i = 0; i < objectControllers.Count; i++)
        {
            if (data.TryGetValue(objectControllers[i].ObjectId, out value))
            {
                objectControllers[i].FromDictionary(value as Dictionary<string, object>);
            }
        }
    }

    /// <summary>
    /// Every room goes back to unbought and every perk bought for them is dropped.
    /// </summary>
    public void Reset()
    {
        m_upgrades.Clear();
        for (int i = 0; i < objectControllers.Count; i++)
        {
            objectControllers[i].ResetData();
        }

        if (onDataUpdate != null)
        {
            onDataUpdate();
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < objectControllers.Count; i++)
        {
            objectControllers[i].Refresh();
        }
    }

    /// <summary>
    /// Plays the upgrade effect of the rarity on the room, from the pool or a new copy of its
    /// template, and returns it; null when the rarity has no template. The effect calls the room's
    /// OnUpgradeEvent, then comes back through ReturnEffectToPool.
    /// </summary>
    public RoomPurchaseEffect PlayRoomUpgradeEffect(Transform parent, LevelupObjectController controller, ClickerConstants.Rarity rarity, bool upgradeRarity)
    {
        RoomPurchaseEffect effect = null;

        for (int i = m_effectPool.Count - 1; i >= 0; i--)
        {
            // An effect torn down with its room is gone from the scene and leaves the pool.
            if (m_effectPool[i] == null)
            {
                m_effectPool.RemoveAt(i);
            }
            else if (effect == null && m_effectPool[i].Rarity == rarity)
            {
                effect = m_effectPool[i];
                m_effectPool.RemoveAt(i);
            }
        }

        if (effect != null)
        {
            effect.Reset();
        }
        else
        {
            for (int i = 0; i < upgradeEffects.Length && effect == null; i++)
            {
                RoomPurchaseEffect template = upgradeEffects[i].GetComponentInChildren<RoomPurchaseEffect>(true);
                if (template != null && template.Rarity == rarity)
                {
                    effect = Instantiate(upgradeEffects[i]).GetComponentInChildren<RoomPurchaseEffect>(true);
                    effect.Initialise(this);
                }
            }

            if (effect == null)
            {
                return null;
            }
        }

        effect.transform.parent.gameObject.SetActive(true);
        effect.Trigger(parent, controller, upgradeRarity);
        return effect;
    }

    /// <summary>
    /// The effect's parent, the unit that moves, is parked inactive under the manager until the next
    /// upgrade of that rarity.
    /// </summary>
    public void ReturnEffectToPool(RoomPurchaseEffect effect)
    {
        effect.transform.parent.SetParent(transform, false);
        effect.transform.parent.gameObject.SetActive(false);
        m_effectPool.Add(effect);
    }
}
