/*
 * Drives one prize present from creation to removal. FairieManager creates it, calls Initialise
 * once and then UpdatePresent every frame. The present stays hidden for its delay, then enters
 * from the left edge and walks back and forth between random anchor points under its sector's
 * locator, dying when its tappable time runs out. A tap through OnTapPrize grants the reward and
 * shows the floating text before dying too. Kill hands the bookkeeping back to the manager and
 * destroys the object after the death animation.
 */
using MelriLor.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FairiePresent : MonoBehaviour
{
    /// <summary>
    /// Extra objects switched on only when the present spawns in the sector with this index.
    /// </summary>
    [System.Serializable]
    public class EnvironmentVisual
    {
        public int SectorIndex;
        public GameObject[] Visuals;
    }

    public GameObject Visuals;
    public Transform ParticlesLocator;
    public EnvironmentVisual[] EnvironmentVisuals;

    [Header("Animation")]
    public Animation Animation;
    public string WalkAnimation;
    public string DeathAnimation;

    private ClickerConstants.Prize m_currentPrize;
    private float m_prizeReward;
    /// <summary>
    /// m_prizeTimer is the appearance time in seconds since Initialise, and m_waitTime is the
    /// absolute removal time, delay plus tappable time: 40 and 10 mean appearance at 40 s and
    /// removal at 50 s.
    /// </summary>
    private float m_prizeTimer;
    private float m_waitTime;
    private float m_currentTimer;
    private bool m_prizeEnabled;
    private bool m_killed;

    /// <summary>
    /// Horizontal anchors as fractions of the parent rect. The start at -0.2 lies left of it, walk
    /// targets are drawn between MinAnchor and MaxAnchor, and Speed is in anchor units per second.
    /// </summary>
    public float InitialAnchor = -0.2f;
    public float MinAnchor = 0.2f;
    public float MaxAnchor = 1.0f;
    public float Speed = 0.1f;

    private float m_startAnchor;
    private float m_targetAnchor;

    public FairieManager Manager { get; private set; }
    public LevelupObjectController ObjectForPrize { get; private set; }

    /// <summary>
    /// Seconds left before the present appears, never below 0: a timer of 40 with 15 elapsed gives
    /// 25. Setting it moves the elapsed time so the given value remains.
    /// </summary>
    public float TimeToSpawn
    {
        get
        {
            float sTime = m_prizeTimer - m_currentTimer;
            return sTime > 0f ? sTime : 0f;
        }
        set
        {
            m_currentTimer = m_prizeTimer - value;
        }
    }

    public void Initialise(FairieManager manager, LevelupObjectController objectForPrize, ClickerConstants.Prize prize, float reward, float prizeTimer, float waitTime)
    {
        Manager = manager;
        ObjectForPrize = objectForPrize;
        m_currentPrize = prize;
        m_prizeReward = reward;
        m_prizeTimer = prizeTimer;
        m_waitTime = prizeTimer + waitTime;

        var rectTransform = transform as RectTransform;
        var room = ObjectForPrize.GetComponent<Room>();
        // Placed under the sector's present locator without keeping world position, so the anchors
        // below are relative to that locator.
        rectTransform.SetParent(room.Sector.PresentLocator, false);

        // Starts off screen at InitialAnchor.
        m_startAnchor = InitialAnchor;
        rectTransform.anchorMin = rectTransform.anchorMin.SetX(m_startAnchor);
        rectTransform.anchorMax = rectTransform.anchorMax.SetX(m_startAnchor);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        m_targetAnchor = Random.Range(MinAnchor, MaxAnchor);

        for (int i = 0; i < EnvironmentVisuals.Length; i++)
        {
            var vis = EnvironmentVisuals[i];
            if (vis.SectorIndex == room.Sector.SectorIndex)
            {
                for (int j = 0; j < vis.Visuals.Length; j++)
                {
                    vis.Visuals[j].SetActive(true);
                }
            }
        }

        m_prizeEnabled = true;
        m_killed = false;
        m_currentTimer = 0f;
        // Stays hidden until UpdatePresent reaches the delay.
        Visuals.SetActive(false);
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so a present killed during its death animation
    /// would never reach the delayed destroy; it is destroyed here when re-enabled instead.
    /// </summary>
    private void OnEnable()
    {
        if (m_killed)
        {
            StopAllCoroutines();
            Destroy(gameObject);
        }
        else
        {
            if (Visuals.activeSelf)
            {
                Animation.Play(WalkAnimation);
            }
        }
    }

    public void UpdatePresent()
    {
        if (m_prizeEnabled)
        {
            m_currentTimer += Time.deltaTime;
            // The delay and the deadline are checked in the same frame, so an immediate present
            // appears and starts walking on its first update.
            if (m_currentTimer >= m_prizeTimer && !Visuals.activeSelf)
            {
                Visuals.SetActive(true);
                Animation.Play(WalkAnimation);
            }
            if (m_currentTimer >= m_waitTime)
            {
                Kill();
            }
            else
            {
                if (Visuals.activeSelf)
                {
                    var rectTransform = transform as RectTransform;
                    if (rectTransform != null)
                    {
                        // Moves toward the target at Speed anchor units per second: 0.1 at 50
                        // frames per second is 0.002 per frame.
                        var diff = Mathf.Sign(m_targetAnchor - m_startAnchor);
                        var change = diff * Speed * Time.deltaTime;
                        rectTransform.anchorMin = rectTransform.anchorMin.SetX(rectTransform.anchorMin.x + change);
                        rectTransform.anchorMax = rectTransform.anchorMax.SetX(rectTransform.anchorMax.x + change);

                        // A leg ends once the distance from its start exceeds the leg length. The
                        // next target is redrawn up to 20 times to make the leg at least 2 × Speed
                        // long, which is 0.2 by default. If no draw reaches that length, the last
                        // one is kept.
                        if (Mathf.Abs(rectTransform.anchorMin.x - m_startAnchor) > Mathf.Abs(m_targetAnchor - m_startAnchor))
                        {
                            m_startAnchor = rectTransform.anchorMin.x;
                            m_targetAnchor = Random.Range(MinAnchor, MaxAnchor);

                            int loop = 0;

                            while (Mathf.Abs(m_targetAnchor - m_startAnchor) < 2f * Speed && loop < 20)
                            {
                                loop++;
                                m_targetAnchor = Random.Range(MinAnchor, MaxAnchor);
                            }
                        }

                        // Setting scale x to ±1 turns the sprite to face the direction of the leg
                        // being walked.
                        var flip = diff == 0f ? 1f : diff;
                        rectTransform.localScale = rectTransform.localScale.SetX(flip);
                    }
                }
            }
        }
    }

    public void OnTapPrize()
    {
        if (ObjectForPrize != null && m_prizeEnabled)
        {
            var ts = TutorialManager.Instance;

            // The first tap after gold unlocks turns whatever present was tapped into a gold
            // reward of 1. This happens once, and the tap also starts the shop tutorial.
            if (ts.IsUnlocked(TutorialManager.Unlockable.PresentsWithGold) &&
                !ClickerGameController.Instance.HasFreeFairyGold)
            {
                m_currentPrize = ClickerConstants.Prize.Gold;
                m_prizeReward = 1f;
                ClickerGameController.Instance.HasFreeFairyGold = true;
                ts.StartTutorial(Tutorial.TutorialType.UnlockShop);
            }

            FairieManager.Instance.PlayFairieSound();
            string particleString = string.Empty;
            if (m_currentPrize == ClickerConstants.Prize.Cash)
            {
                // Cash is the income per second of all games times the reward: 500 per second with
                // 0.1 gives 50.
                double sCash = LevelUpObjectManager.Instance.TotalValuePerSecondForAllGames() * m_prizeReward;
                ClickerGameController.Instance.AddCash(sCash);
                particleString = "+ " + ClickerHelpers.PrettyPrintDouble(sCash).Replace(".00", string.Empty);

                ts.StartTutorial(Tutorial.TutorialType.Presents2);
            }
            else if (m_currentPrize == ClickerConstants.Prize.Shares)
            {
                double sShares = InvestorManager.Instance.CurrentInvestorTotal * m_prizeReward;
                // Shares never drop below 1: an investor total of 10 at 0.05 gives 0.5, which is
                // raised to 1.
                sShares = sShares > 1d ? sShares : 1d;
                InvestorManager.Instance.AddSharesBonus(sShares);
                particleString = "+ " + ClickerHelpers.PrettyPrintDouble(sShares, 0, true).Replace(".00", string.Empty);
            }
            else if (m_currentPrize == ClickerConstants.Prize.Gold)
            {
                ClickerGameController.Instance.AddGold(m_prizeReward);
                int reward = Mathf.RoundToInt(m_prizeReward);
                particleString = "+ " + reward.ToString() + " " + LocalizationManager.Instance.GetLocalizedText("Fairie_GoldBonus", "Gold");
            }

            Achievements.AchievementManager.Instance.OnCreatureSquashed();
            ClickerGameController.Instance.SaveData();

            var room = ObjectForPrize.GetComponent<Room>();
            Manager.CreateParticles(ParticlesLocator, room.Sector.PresentParticlesContainer, particleString, m_currentPrize);

            Kill();
        }
    }

    /// <summary>
    /// Shared end for taps and timeouts. Input is disabled and m_prizeEnabled cleared so a second
    /// tap grants nothing and UpdatePresent stops ticking.
    /// </summary>
    private void Kill()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.interactable = false;
        }
        var touchable = GetComponent<Touchable>();
        if (touchable != null)
        {
            touchable.enabled = false;
        }
        FairieManager.Instance.RemovePresent(this);
        m_prizeEnabled = false;
        m_killed = true;
        Animation.Play(DeathAnimation);
        var clip = Animation.GetClip(DeathAnimation);
        // StartCoroutine needs an active object, so an inactive present is destroyed at once;
        // otherwise it waits out the death clip.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(OnKillAnimationFinished(clip.length));
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator OnKillAnimationFinished(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
