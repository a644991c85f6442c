/*
 * Turns a SystemLanguage into the region-tagged code sent as a language header, by looking it up
 * in a fixed table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core.Networking
{
    /// <summary>
    /// Language tags for the Accept-Language header; languages not listed are sent as "en-US".
    /// </summary>
    public static class SystemLanguageHeaderMappings
    {
        /// <summary>
        /// Chinese and ChineseSimplified share zh-CN, Portuguese maps to pt-BR and Norwegian to
        /// nb-NO; each language has exactly one fixed region.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> s_headers = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Chinese, "zh-CN" },
            { SystemLanguage.ChineseSimplified, "zh-CN" },
            { SystemLanguage.ChineseTraditional, "zh-TW" },
            { SystemLanguage.Danish, "da-DK" },
            { SystemLanguage.Dutch, "nl-NL" },
            { SystemLanguage.English, "en-US" },
            { SystemLanguage.Finnish, "fi-FI" },
            { SystemLanguage.French, "fr-FR" },
            { SystemLanguage.German, "de-DE" },
            { SystemLanguage.Greek, "el-GR" },
            { SystemLanguage.Indonesian, "id-ID" },
            { SystemLanguage.Italian, "it-IT" },
            { SystemLanguage.Japanese, "ja-JP" },
            { SystemLanguage.Korean, "ko-KR" },
            { SystemLanguage.Norwegian, "nb-NO" },
            { SystemLanguage.Portuguese, "pt-BR" },
            { SystemLanguage.Russian, "ru-RU" },
            { SystemLanguage.Spanish, "es-ES" },
            { SystemLanguage.Swedish, "sv-SE" },
            { SystemLanguage.Thai, "th-TH" },
            { SystemLanguage.Turkish, "tr-TR" },
            { SystemLanguage.Vietnamese, "vi-VN" }
        };

        public static string GetHeaderStringFromSystemLanguage(SystemLanguage language)
        {
            string header;
            // Polish, for example, is not in the table, so it gets en-US just as English does; no
            // language yields null.
            return s_headers.TryGetValue(language, out header) ? header : "en-US";
        }
    }
}
