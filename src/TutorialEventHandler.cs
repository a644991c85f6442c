/*
 * Listens to the sibling TutorialManager's start and end events and opens the doomsday popup when
 * the CauseDoomsday tutorial starts; other types and endings do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(TutorialManager))]
public class TutorialEventHandler : MonoBehaviour
{
    private TutorialManager Manager { get; set; }

    void Awake()
    {
        Manager = GetComponent<TutorialManager>();
        // Added with +=, so other listeners on these Action fields stay attached.
        Manager.OnTutorialStarted += OnTutorialStarted;
        Manager.OnTutorialEnded += OnTutorialEnded;
    }

    private void OnTutorialStarted(Tutorial tutorial)
    {
        switch (tutorial.Type)
        {
            case Tutorial.TutorialType.CauseDoomsday:
                ShowNUFDoomsdayScreen();
                break;
        }
    }

    private void OnTutorialEnded(Tutorial tutorial)
    {
        
    }

    void ShowNUFDoomsdayScreen()
    {
        ClickerGameController.Instance._clickerUIController.OpenDoomsdayPopup();
    }
}
