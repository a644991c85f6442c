/*
 * Spawns, tracks and removes the tappable prize presents, and tunes them from server data. Update
 * calls Setup every frame. Setup tops the live presents up to a count derived from GamesActive:
 * for each missing present it picks a purchased object, keeps each sector under its cap and rolls
 * a prize type from the unlocked weights, then CreatePresent builds the object and records it.
 * Three structures share the bookkeeping: the list of live presents, the list of locations already
 * holding one, and a per-sector counter. All three grow together on creation, are released through
 * RemovePresent and are cleared by StopFairieMode. Values read by LoadFromParse apply to presents
 * created after it runs.
 */
using MelriLor.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FairieManager : MonoBehaviour
{
    /// <summary>
    /// Indexes into m_prizePercents and m_prizeAmounts, which both keep cash, shares and gold in
    /// this order.
    /// </summary>
    private const int CashPrize = 0;
    private const int SharesPrize = 1;
    private const int GoldPrize = 2;

    /// <summary>
    /// Relative weights for the prize roll in Setup; only the entries for unlocked prize types take
    /// part.
    /// </summary>
    private List<float> m_prizePercents = new List<float> {80, 19.5f, 0.5f};

    /// <summary>
    /// Reward values read in CreatePresent. FairiePresent.OnTapPrize uses them as a fraction of
    /// income per second for cash, a fraction of the investor total for shares, and a flat amount
    /// for gold.
    /// </summary>
    private List<float> m_prizeAmounts = new List<float> { 0.1f, 0.05f, 1f };

    /// <summary>
    /// Bounds in seconds for the random delay before a present appears; m_waitTime is how long it
    /// stays tappable after that.
    /// </summary>
    private float m_minTime = 30;

    private float m_maxTime = 60;

    private float m_waitTime = 10;

    /// <summary>
    /// Presents wanted per active game, rounded up: 6 games give 6 × 0.2 = 1.2, which becomes 2
    /// presents.
    /// </summary>
    private float m_spawnValuePerGame = 0.2f;

    private int m_maxSpawnPerArea = 5;

    /// <summary>
    /// Locations that already hold a present. They are passed to the random location lookup in
    /// Setup and released in RemovePresent.
    /// </summary>
    private List<LevelupObjectController> m_objectsForPrizes = new List<LevelupObjectController>();

    private List<FairiePresent> m_fairiePresents = new List<FairiePresent>();

    /// <summary>
    /// Live presents per sector. A count goes up before creation and down when its present is
    /// removed or its reward is zero.
    /// </summary>
    private Dictionary<Sector, int> m_sectorFairieCounters = new Dictionary<Sector, int>();

    public GameObject[] PresentTemplates;
    public GameObject[] ParticleTemplates;

    public bool FairieModeActive { get; private set; }

    public int GamesActive { get; set; }

    private int m_fairieSoundCounter;
    private int m_spriteLayerOffset;

    /// <summary>
    /// Cached instance, looked up in the scene on first access and on every access while none is
    /// found.
    /// </summary>
    private static FairieManager _instance;
    public static FairieManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<FairieManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Sets the flag and runs one spawn pass at once rather than waiting for the next Update.
    /// </summary>
    public void StartFairieMode()
    {
        FairieModeActive = true;
        Setup();
    }

    /// <summary>
    /// Destroying the objects skips RemovePresent, so every list and the per-sector counts are
    /// cleared here to let a later start begin from empty.
    /// </summary>
    public void StopFairieMode()
    {
        GamesActive = 0;
        FairieModeActive = false;
        for (int i = 0; i < m_fairiePresents.Count; i++)
        {
            Destroy(m_fairiePresents[i].gameObject);
        }
        m_fairiePresents.Clear();
        m_objectsForPrizes.Clear();
        m_sectorFairieCounters.Clear();
    }

    /// <summary>
    /// Spawning runs every frame, then each live present advances its timers and movement from here
    /// rather than from its own Update.
    /// </summary>
    public void Update()
    {
        Setup();
        for (int i = 0; i < m_fairiePresents.Count; i++)
        {
            m_fairiePresents[i].UpdatePresent();
        }
    }

    private void Setup()
    {
        var ts = TutorialManager.Instance;
        // Nothing spawns until cash presents are unlocked, so unlocking shares or gold alone
        // produces no presents.
        if (!ts.IsUnlocked(TutorialManager.Unlockable.PresentsWithCoins))
        {
            return;
        }

        int presentSpawn = Mathf.CeilToInt(GamesActive * m_spawnValuePerGame);

        // Indices below the current present count are skipped, so the pass creates only the
        // shortfall. With 1 present and presentSpawn 3, i = 0 is skipped, and i = 1 and i = 2 each
        // create one, because each creation raises the count.
        for (int i = 0; i < presentSpawn; i++)
        {
            if (m_fairiePresents.Count > i)
            {
                continue;
            }

            // Get the location for the present and the sector. Make sure we're not going to go over the per sector limit.
            LevelupObjectController location = LevelUpObjectManager.Instance.GetRandomPurchasedObjectController(m_objectsForPrizes);
            // A failed step skips only this slot; the next frame's pass tries again.
            if (location == null)
            {
                Log.Warning("No present location found", gameObject);
                continue;
            }

            Room room = location.GetComponent<Room>();
            if (room == null)
            {
                Log.Warning("No room found", gameObject);
                continue;
            }

            Sector sector = room.Sector;
            if (sector == null)
            {
                Log.Warning("No sector found", gameObject);
                continue;
            }

            if (!m_sectorFairieCounters.ContainsKey(sector))
            {
                m_sectorFairieCounters.Add(sector, 0);
            }

            if (m_sectorFairieCounters[sector] >= m_maxSpawnPerArea)
            {
                continue;
            }

            // Counted before creation; CreatePresent takes it back if it bails out on a zero reward.
            m_sectorFairieCounters[sector]++;

            // Only unlocked prize types join the roll, each weighted by its percent; Cash is
            // passed to GetRandom as the default result.
            var percents = new ProportionChance<ClickerConstants.Prize>();

            if (ts.IsUnlocked(TutorialManager.Unlockable.PresentsWithCoins))
            {
                percents.Add(ClickerConstants.Prize.Cash, m_prizePercents[CashPrize]);
            }

            if (ts.IsUnlocked(TutorialManager.Unlockable.PresentsWithShares))
            {
                percents.Add(ClickerConstants.Prize.Shares, m_prizePercents[SharesPrize]);
            }

            if (ts.IsUnlocked(TutorialManager.Unlockable.PresentsWithGold))
            {
                percents.Add(ClickerConstants.Prize.Gold, m_prizePercents[GoldPrize]);
            }

            var prize = percents.GetRandom(ClickerConstants.Prize.Cash);

            if (PresentTemplates != null && PresentTemplates.Length > 0)
            {
                CreatePresent(location, prize);
            }
        }
    }

    /// <summary>
    /// Places one cash present with no appearance delay on the active purchased object. It obeys
    /// the same sector cap as Setup but skips the prize roll and does not pass the
    /// occupied-location list.
    /// </summary>
    public void CreatePresentForNUF()
    {
        LevelupObjectController location = LevelUpObjectManager.Instance.GetActivePurchasedObjectController();

        Room room = location.GetComponent<Room>();

        if (room == null)
        {
            Log.Warning("No room found", gameObject);
            return;
        }

        Sector sector = room.Sector;

        if (sector == null)
        {
            Log.Warning("No sector found", gameObject);
            return;
        }

        if (!m_sectorFairieCounters.ContainsKey(sector))
        {
            m_sectorFairieCounters.Add(sector, 0);
        }

        if (m_sectorFairieCounters[sector] >= m_maxSpawnPerArea)
        {
            return;
        }

        m_sectorFairieCounters[sector]++;

        if (PresentTemplates != null && PresentTemplates.Length > 0)
        {
            CreatePresent(location, ClickerConstants.Prize.Cash, true);
        }
    }

    public void CreatePresent(LevelupObjectController presentLocation, ClickerConstants.Prize prize, bool immediate = false)
    {
        float prizeReward = 0f;
        switch (prize)
        {
            case ClickerConstants.Prize.Cash:
                prizeReward = m_prizeAmounts[CashPrize];
                break;
            case ClickerConstants.Prize.Shares:
                prizeReward = m_prizeAmounts[SharesPrize];
                break;
            case ClickerConstants.Prize.Gold:
                prizeReward = m_prizeAmounts[GoldPrize];
                break;
        }

        // A reward of zero or less, from defaults or server data, means no present is spawned, and
        // the caller's count for the sector is taken back.
        if (prizeReward <= 0f)
        {
            m_sectorFairieCounters[presentLocation.GetComponent<Room>().Sector]--;
            return;
        }

        // With immediate set the delay is zero, so the present shows on its first update.
        float prizeTimer = immediate ? 0f : Random.Range(m_minTime, m_maxTime);

        var template = PresentTemplates.GetRandom();
        var present = Instantiate(template);
        var comp = present.GetComponent<FairiePresent>();
        comp.Initialise(this, presentLocation, prize, prizeReward, prizeTimer, m_waitTime);

        // Fudge the layer order. Because the NUF items are all set on the same layer
        // We'll get clipping when the presents cross over. 
        var visuals = present.GetComponentsInChildren<SpriteRenderer>(true);
        // Each present's sprites are raised by a running offset. With three renderers per present,
        // the first present gets +0, the second +3 and the third +6. Past 200 the offset wraps to
        // 0.
        for (int i = 0; i < visuals.Length; i++)
        {
            var spriteRenderer = visuals[i];
            spriteRenderer.sortingOrder += m_spriteLayerOffset;
        }

        m_spriteLayerOffset += visuals.Length;
        if (m_spriteLayerOffset > 200)
        {
            m_spriteLayerOffset = 0;
        }

        // Recorded in both lists so Update ticks the present and its location counts as occupied.
        m_fairiePresents.Add(comp);
        m_objectsForPrizes.Add(presentLocation);
    }

    /// <summary>
    /// Spawns the floating reward text for a tapped present and keeps it horizontally on screen.
    /// The template index follows the prize order cash, shares, gold; other prize values spawn
    /// nothing.
    /// </summary>
    public void CreateParticles(Transform locator, Transform container, string text, ClickerConstants.Prize type)
    {
        // choose the particle type here to display
        GameObject template = null;
        switch (type)
        {
            case ClickerConstants.Prize.Cash:
                template = ParticleTemplates[0];
                break;
            case ClickerConstants.Prize.Shares:
                template = ParticleTemplates[1];
                break;
            case ClickerConstants.Prize.Gold:
                template = ParticleTemplates[2];
                break;
            default:
                break;
        }

        if (template != null)
        {
            var particle = Instantiate(template);
            // Parenting to the locator without keeping world position puts the particle at the
            // locator's spot. Reparenting to the container while keeping world position leaves it
            // there under the container, and the scale is then reset.
            particle.transform.SetParent(locator, false);
            particle.transform.SetParent(container, true);
            particle.transform.localScale = Vector3.one;

            var titleText = particle.GetComponentInChildren<Text>(true);
            if (titleText != null)
            {
                titleText.text = text;

                // The text box is widened to the preferred width plus 16 units of padding before
                // the edge checks, so they measure its final size.
                float width = titleText.preferredWidth + 16f;
                var sizeDelta = titleText.rectTransform.sizeDelta;
                sizeDelta.x = width;
                titleText.rectTransform.sizeDelta = sizeDelta;

                Vector3[] corners = new Vector3[4];
                titleText.rectTransform.GetWorldCorners(corners);

                var bottomLeft = RectTransformUtility.WorldToScreenPoint(titleText.canvas.worldCamera, corners[0]);

                // A left edge off screen shifts the text right by the overflow: a bottomLeft.x of
                // -30 moves it 30 pixels right. The depth comes from the corner so
                // ScreenToWorldPoint returns to the same plane. Only one edge is ever corrected.
                if (bottomLeft.x < 0)
                {
                    var pos = (Vector3)RectTransformUtility.WorldToScreenPoint(titleText.canvas.worldCamera, titleText.rectTransform.position);
                    pos.x -= bottomLeft.x;
                    pos.z = titleText.canvas.worldCamera.WorldToScreenPoint(corners[0]).z;

                    titleText.rectTransform.position = titleText.canvas.worldCamera.ScreenToWorldPoint(pos);
                    return;
                }
                
                var topRight = RectTransformUtility.WorldToScreenPoint(titleText.canvas.worldCamera, corners[2]);


                // Mirror case: a right edge at 1100 on a 1080-pixel-wide screen moves the text 20
                // pixels left.
                if (topRight.x > Screen.width)
                {
                    var pos = (Vector3)RectTransformUtility.WorldToScreenPoint(titleText.canvas.worldCamera, titleText.rectTransform.position);
                    pos.x += Screen.width - topRight.x;
                    pos.z = titleText.canvas.worldCamera.WorldToScreenPoint(corners[2]).z;

                    titleText.rectTransform.position = titleText.canvas.worldCamera.ScreenToWorldPoint(pos);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Undoes CreatePresent's bookkeeping. It is called from FairiePresent.Kill both after a tap
    /// and on timeout; destroying the object is left to the present.
    /// </summary>
    public void RemovePresent(FairiePresent present)
    {
        if (present != null)
        {
            if (present.ObjectForPrize != null)
            {
                m_objectsForPrizes.Remove(present.ObjectForPrize);
            }

            m_fairiePresents.Remove(present);
            if (present.ObjectForPrize != null)
            {
                m_sectorFairieCounters[present.ObjectForPrize.GetComponent<Room>().Sector]--;
            }
        }
    }

    /// <summary>
    /// The kill sound plays on every call. The voice line plays once the counter exceeds a roll of
    /// 2, 3 or 4, since the integer upper bound is exclusive. The roll is redrawn on each call;
    /// with a roll of 2 every time, the voice plays on the fourth call.
    /// </summary>
    public void PlayFairieSound()
    {
        SoundManager.Instance.PlaySoundType(ClickerSound.critterKill);
        if (m_fairieSoundCounter > Random.Range(2, 5))
        {
            SoundManager.Instance.PlaySoundType(ClickerSound.critterKillVox);
            m_fairieSoundCounter = 0;
        }
        else
        {
            m_fairieSoundCounter++;
        }
    }

    /// <summary>
    /// Each entry is a dictionary whose Fairie key names a setting and whose Value holds its
    /// number; entries lacking either key, and unknown names, change nothing. Percents and amounts
    /// overwrite list slots by the prize indexes. MaxSpawnedPerArea is read as an integer and the
    /// rest as floats.
    /// </summary>
    public void LoadFromParse(List<object> gameData)
    {
        if (gameData != null)
        {
            for (int i = 0; i < gameData.Count; i++)
            {
                var data = gameData[i] as Dictionary<string, object>;
                if (data.ContainsKey("Fairie") &&
                    data.ContainsKey("Value"))
                {
                    var fairie = data["Fairie"].ToString();
                    if (fairie.Equals("CashPrizePercent"))
                    {
                        m_prizePercents[CashPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("SharePrizePercent"))
                    {
                        m_prizePercents[SharesPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("GoldPrizePercent"))
                    {
                        m_prizePercents[GoldPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("MinPrizeTime"))
                    {
                        m_minTime = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("MaxPrizeTime"))
                    {
                        m_maxTime = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("ClickTime"))
                    {
                        m_waitTime = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("SpawnValuePerGame"))
                    {
                        m_spawnValuePerGame = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("MaxSpawnedPerArea"))
                    {
                        m_maxSpawnPerArea = JSONTools.ReadInt(data["Value"]);
                    }
                    if (fairie.Equals("CashGranted"))
                    {
                        m_prizeAmounts[CashPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("SharesGranted"))
                    {
                        m_prizeAmounts[SharesPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                    if (fairie.Equals("GoldGranted"))
                    {
                        m_prizeAmounts[GoldPrize] = JSONTools.ReadFloat(data["Value"]);
                    }
                }
            }
        }
    }
}
