using UnityEngine.UI;

public static class TextExtensions
{
    /// <summary>
    /// Shows the localised text for the key, or the key itself when the sheet has none. Keys have
    /// the form Topic_Name, so plain text without an underscore, such as a number, is shown as it
    /// is. With args, the text is a format string for them.
    /// </summary>
    public static void SetText(this Text label, string keyOrText, params object[] args)
    {
        string text = keyOrText;
        if (!string.IsNullOrEmpty(keyOrText) && keyOrText.Contains("_"))
        {
            text = LocalizationManager.Instance.GetLocalizedText(keyOrText, keyOrText);
        }

        if (args.Length > 0)
        {
            text = string.Format(LocalizationManager.Instance.CurrentCulture, text, args);
        }

        label.text = text;
    }
}
