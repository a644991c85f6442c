using UnityEngine.UI;

public static class TextExtensions
{
    /// <summary>
    /// Shows the localised text for the key, or the key itself when the sheet has none, so plain
    /// text works too. With args, the text is a format string for them.
    /// </summary>
    public static void SetText(this Text label, string keyOrText, params object[] args)
    {
        string text = keyOrText;
        if (!string.IsNullOrEmpty(keyOrText))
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
