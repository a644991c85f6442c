/*
 * Asset describing one tutorial: its ordered text parts, the tutorials that must be finished
 * first, how it completes and what it unlocks. TutorialManager starts it and each click shows the
 * next part. When the parts run out, it either completes itself or hands off to the manager's wait
 * event. Only Complete is saved, keyed by ObjectID.
 */
using MelriLor.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

[AssetCreator]
public class Tutorial : ScriptableObject, ISerializationCallbackReceiver
{
    public enum TutorialType
    {
        CauseDoomsday,
        DoomsdayIntro,
        FirstRoom,
        UpgradeRoom1,
        UpgradeRoom2,
        UnlockPressureGauge,
        UsePressureGauge,
        EnableNotifications,
        UnlockUpgrades,
        Presents1,
        Presents2,
        UnlockDoomsday,
        UseDoomsday,
        UnlockShop,
        UnlockEnvironment,
        Sale,
        NotEnoughHumans
    }

    public enum ExpressionType
    {
        Normal,
        Manic,
        Deadpan
    }

    public enum CompletionType
    {
        ViewAllText,
        Custom,
    }

    [Serializable]
    public class TutorialPart
    {
        public string TextKey;
        public float AnimationDelay;
        public ExpressionType FacialExpression;
    }

    public string ObjectID;
    public TutorialType Type;
    public List<Tutorial> PreRequisites;
    public List<TutorialPart> Parts;
    public CompletionType CompletionTrigger;
    public TutorialManager.Unlockable[] Unlockables;

    public bool Complete { get; private set; }
    public bool InProgress { get; private set; }
    public TutorialManager Manager { get; private set; }

    public int CurrentPart { get; private set; }

    public void OnBeforeSerialize()
    {

    }

    /// <summary>
    /// Clears the runtime flags whenever Unity deserializes the asset, so saved progress is applied
    /// only through FromDictionary.
    /// </summary>
    public void OnAfterDeserialize()
    {
        InProgress = false;
        Complete = false;
    }

    public void ToDictionary(Dictionary<string, object> data)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        result.Add("Complete", Complete);
        // ObjectID is the key, so two tutorials sharing one make Dictionary.Add throw an
        // ArgumentException.
        data.Add(ObjectID, result);
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object complete = null;
        // A missing key leaves Complete as it was.
        if (data.TryGetValue("Complete", out complete))
        {
            Complete = Convert.ToBoolean(complete);
        }
    }

    public void StartTutorial(TutorialManager manager)
    {
        Manager = manager;
        CurrentPart = 0;
        InProgress = true;
        Complete = false;
        // Parts needs at least one entry, because part 0 is shown straight away.
        Manager.ShowUI(Parts[CurrentPart], null);
    }

    public void OnTutorialButtonClicked()
    {
        CurrentPart++;
        // Runs once the last part is passed: with 3 parts, the third click makes CurrentPart 3.
        // ViewAllText finishes here. Custom hides the text and raises the manager's wait event
        // once the popup runs its callback, which leaves completion to a later StopTutorial call.
        if (CurrentPart >= Parts.Count)
        {
            if (CompletionTrigger == CompletionType.ViewAllText)
            {
                StopTutorial();
            }
            else if (CompletionTrigger == CompletionType.Custom)
            {
                Manager.ShowUI(null, () =>
                {
                    Manager.OnTutorialWait();
                });
            }
        }
        else
        {
            Manager.ShowUI(Parts[CurrentPart], null);
        }
    }

    public void StopTutorial()
    {
        // The flags are set before unlocking and before telling the manager, which saves, so the
        // save records both this tutorial as complete and its unlocks.
        Complete = true;
        InProgress = false;
        Manager.ShowUI(null, null);

        if (Unlockables != null)
        {
            for (int i = 0; i < Unlockables.Length; i++)
            {
                Manager.Unlock(Unlockables[i]);
            }
        }

        Manager.OnTutorialStopped();
    }

    public bool ArePrerequisitesComplete(TutorialManager manager)
    {
        // Prerequisites are checked by type through the manager; an empty list passes.
        for (int i = 0; i < PreRequisites.Count; i++)
        {
            Tutorial tutorial = PreRequisites[i];
            if (!manager.IsComplete(tutorial.Type))
            {
                return false;
            }
        }
        return true;
    }

    public void DebugComplete()
    {
        // We cannot complete these directly as we need them for the game.
    }
}
