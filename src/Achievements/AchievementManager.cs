/*
 * Routes game events to the achievement assets that care about them and reports their progress to
 * the game controller. Each public On method, and the investor event, names one achievement type;
 * CheckAchievementProgress then asks each incomplete asset of that type for a fraction and passes
 * it on as a percentage. Nothing is checked until Enabled is set and the controller has raised its
 * application-active event. Lifetime earnings have no event, so a coroutine polls them, and the
 * squashed-creature count is kept here and carried through the dictionary methods.
 */
namespace Achievements
{
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    public class AchievementManager : MonoBehaviour
    {
        public AchievementData[] Data;
        public bool Enabled = false;

        /// <summary>
        /// Set when the application-active event arrives; until then every progress check returns
        /// early.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Number of creatures squashed
        /// </summary>
        public int NumCreaturesSquashed { get; private set; }

        /// <summary>
        /// Singleton instance stuff
        /// </summary>
        private static AchievementManager _instance = null;

        public static AchievementManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Found in the scene on first access and cached; if none exists the search
                    // repeats on each access.
                    _instance = FindObjectOfType<AchievementManager>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            StartCoroutine(CheckLifetimeEarnings());

            ClickerGameController.ApplicationActiveEvent += OnApplicationActive;
        }

        private void OnDestroy()
        {
            ClickerGameController.ApplicationActiveEvent -= OnApplicationActive;
        }

        private void OnApplicationActive()
        {
            Active = true;
            // Investor subscriptions are made here rather than in Awake, once the application
            // reports it is active.
            InitialiseEvents();
        }

        //
        // Persistence code
        //
        public void FromDictionary(Dictionary<string, object> data)
        {
            object value = null;

            if (data.TryGetValue("NumCreaturesSquashed", out value))
            {
                // A missing key leaves the current count as it is.
                NumCreaturesSquashed = JSONTools.ReadInt(value);
            }
        }

        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object> {
                {"NumCreaturesSquashed", NumCreaturesSquashed}
            };
        }

        //
        // Event subscription / notification code
        //
        private void InitialiseEvents()
        {
            InvestorManager.Instance.OnCurrentInvestorTotalChanged += OnInvestorsChanged;
        }

        public void OnRoomBought(int multiplier)
        {
            CheckAchievementProgress(AchievementData.AchievementType.UnlockRoomWithPurchaseMultiplier, multiplier);
        }

        public void OnRoomStateChanged()
        {
            CheckAchievementProgress(AchievementData.AchievementType.UpgradeOneRoomToRarity, null);
            CheckAchievementProgress(AchievementData.AchievementType.UpgradeAllRoomsToRarity, null);
        }

        private void OnInvestorsChanged()
        {
            CheckAchievementProgress(AchievementData.AchievementType.InvestorCount, null);
        }

        public void OnDoomsdayCaused()
        {
            CheckAchievementProgress(AchievementData.AchievementType.LifetimeResets, null);
        }

        public void OnCreatureSquashed()
        {
            // Incremented before the check so the new squash counts toward progress.
            ++NumCreaturesSquashed;
            CheckAchievementProgress(AchievementData.AchievementType.CreaturesSquashed, null);
        }

        private IEnumerator CheckLifetimeEarnings()
        {
            while (true)
            {
                // The earnings achievement is re-evaluated every ten seconds for as long as the
                // coroutine runs.
                yield return new WaitForSeconds(10.0f);
                CheckAchievementProgress(AchievementData.AchievementType.LifetimeEarnings, null);
            }
        }

        private void CheckAchievementProgress(AchievementData.AchievementType type, object parameter)
        {
            if (Enabled == false || Active == false)
            {
                return;
            }

            ClickerGameController controller = ClickerGameController.Instance;

            // Several assets can share a type, for example with different targets; each incomplete
            // one is evaluated, and completed ones are skipped, so a finished achievement stops
            // being reported.
            for (int i = 0; i < Data.Length; ++i)
            {
                // If this achievement isn't complete yet, and is the type we care about...
                if (Data[i].Complete == false && Data[i].Type == type)
                {
                    float progress = 0;

                    // A false return means the asset has nothing to report, as for a room bought
                    // with a different multiplier.
                    if (Data[i].CheckProgress(this, parameter, out progress))
                    {
                        // ... and we've got success, then tell the game
                        float value = Mathf.Clamp(progress * 100, 0, 100);
                        // The percentage is clamped, so a fraction of 0.42 reports 42 and an
                        // overshoot of 1.3 reports 100.
                        controller.ReportAchievement(Data[i].AchievementID, value);
                    }
                }
            }
        }
    }
}
