using MelriLor.Core;
using MelriLor.PCubed.AppIntegration;

/// <summary>
/// Handler for when application needs to perform a forced upgrade because of out of date version
/// </summary>
public class TIRForcedUpgradeHandler : ForceUpgradeHandler
{
    public const string ForceUpgradeLink = "http://links.example/play/DC";

    public override string Title
    {
        get
        {
            // Each string is looked up on every read, falling back to the English default when the
            // key has no translation.
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Title", "Upgrade Required");
        }
    }

    public override string Body
    {
        get { 
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Body", "You must upgrade this app to a new version.");
        }
    }

    public override string Button
    {
        get
        {
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Button", "Proceed");
        }
    }

    public override string URL
    {
        // The store page the upgrade button opens.
        get { return ForceUpgradeLink; }
    }
}
