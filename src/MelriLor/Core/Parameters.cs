using System.Globalization;

namespace MelriLor.Core
{
    /// <summary>
    /// The device's language and region codes from its culture; empty rather than null when unknown.
    /// </summary>
    public static class Parameters
    {
        public static string Language
        {
            get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
        }

        public static string Locale
        {
            get
            {
                string name = CultureInfo.CurrentCulture.Name;
                int dash = name.LastIndexOf('-');
                return dash < 0 ? string.Empty : name.Substring(dash + 1);
            }
        }
    }
}
