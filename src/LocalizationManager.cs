/*
 * Picks a locale code from the device's language settings, derives a region-specific CultureInfo
 * for number and date formatting, and serves localized strings from tables loaded through Setup.
 * The singleton is created on first use and sets its locale right away, so lookups work before any
 * table is loaded and simply return the caller's default text. GetLocalizedText tries the full
 * locale code first and then the part before the dash. A separate debug section reads every
 * "Localizations_" table from ClickerGameController's parsed data and lets the caller cycle
 * through them, reloading Setup each time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using MelriLor.Core;

public class LocalizationManager{

	private static LocalizationManager m_instance = null;

	public System.Action onLocalizationLoaded;

	/// <summary>
	/// Maps each localization key to a dictionary of locale code to text, as built by Setup.
	/// </summary>
	private Dictionary<string,Dictionary<string,string>> m_localizations = new Dictionary<string, Dictionary<string, string>>();
	private string m_localeCode = "en-US";
	/// <summary>
	/// This is replaced by UpdateCultureInfo as soon as the singleton sets its locale.
	/// </summary>
	private CultureInfo m_currentCulture = CultureInfo.CurrentCulture;
	
	public static LocalizationManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new LocalizationManager();
				// GetLocale never returns "en-US", the initial code, so the setter always sees a
				// change and calls UpdateCultureInfo on first access.
				m_instance.InitialiseDefaultLocale();
			}
			return m_instance;
		}
	}

	public string DefaultLocalization
	{
		get
		{
			return m_localeCode;
		}
		set 
		{
			// Setting the same code again is ignored and does not rebuild the culture.
			if(m_localeCode != value)
			{
				m_localeCode = value;
				UpdateCultureInfo();
			}
		}
	}

	public CultureInfo CurrentCulture {
		get { return m_currentCulture; }
	}

	public void InitialiseDefaultLocale()
	{
		DefaultLocalization = GetLocale();
	}

	private void UpdateCultureInfo()
	{
		try {
			//check whether this is a region specific culture or neutral, we don't want neutral culture for format specifiers
			m_currentCulture = new CultureInfo(m_localeCode);
			// A neutral culture such as "fr" is swapped for a specific one such as "fr-FR", so
			// formatting gets region data.
			if (m_currentCulture.IsNeutralCulture)
			{
				string newCode = RegionSpecificCode(m_localeCode);
				m_currentCulture = new CultureInfo(newCode);
			}
		} catch {
			
			// If the code is not a known culture, the part before the dash is mapped instead; an
			// unsupported "xx-YY" would become "xx", which falls through to "en-US".
			Log.Warning ("DefaultLocalization couldn't find " + m_localeCode);
			var shortCode = GetShortLocaleCode();
			var newCode = RegionSpecificCode(shortCode);
			m_currentCulture = new CultureInfo(newCode);
			Log.Warning ("DefaultLocalization using " + newCode);
		}
	}

	string GetLocale()
	{
		var lang = Parameters.Language;
		var loc = Parameters.Locale;
		
		// These language checks come before the system-language switch; for example "ms" always
		// wins, and RegionSpecificCode later formats it as "en-US".
		if(lang.StartsWith("ms", System.StringComparison.InvariantCultureIgnoreCase))
		{
			return "ms";
		}
		// Spanish outside "MX", such as "es" with "AR", falls through to the switch and becomes
		// plain "es".
		if(lang.Equals("es", System.StringComparison.InvariantCultureIgnoreCase))
		{
			//only supproting mexico spanish
			if(loc.Equals("MX", System.StringComparison.InvariantCultureIgnoreCase))
			{
				return "es-MX";
			}
		}
		if(lang.Equals("zh", System.StringComparison.InvariantCultureIgnoreCase))
		{
			if(loc.Equals("TW", System.StringComparison.InvariantCultureIgnoreCase) || loc.Equals("HK", System.StringComparison.InvariantCultureIgnoreCase) || loc.Equals("MO", System.StringComparison.InvariantCultureIgnoreCase))
				return "zh-TW";
		}
		// Both "id" and "in" prefixes give Indonesian.
		if(lang.StartsWith("id", System.StringComparison.InvariantCultureIgnoreCase) || lang.StartsWith("in", System.StringComparison.InvariantCultureIgnoreCase))
		{
			return "id";
		}

		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
				return "en";
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				return "zh";
			case SystemLanguage.ChineseTraditional:
				return "zh-TW";
			case SystemLanguage.Danish:
				return "da";
			case SystemLanguage.Dutch:
				return "nl";
			case SystemLanguage.Finnish:
				return "fi";
			case SystemLanguage.French:
				return "fr";
			case SystemLanguage.German:
				return "de";
			case SystemLanguage.Greek:
				return "el";
			case SystemLanguage.Indonesian:
				return "id";
			case SystemLanguage.Italian:
				return "it";
			case SystemLanguage.Japanese:
				return "ja";
			case SystemLanguage.Korean:
				return "ko";
			case SystemLanguage.Norwegian:
				return "no";
			case SystemLanguage.Portuguese:
				return "pt";			
			case SystemLanguage.Russian:
				return "ru";
			case SystemLanguage.Spanish:
				return "es";			
			case SystemLanguage.Swedish:
				return "sv";
			case SystemLanguage.Thai:
				return "th";
			case SystemLanguage.Turkish:
				return "tr";
			case SystemLanguage.Vietnamese:
				return "vi";
				
			// Any system language not listed here falls back to English.
			default:
				return "en";
		}		
	}

	void PrintCultureNames()
	{
		// Writes a sorted table of every culture name, its specific culture and English name to
		// the warning log.
		List<string> lines = new List<string>();
		
		// Get all cultures and sort by name.
		CultureInfo[] specCulture = CultureInfo.GetCultures(CultureTypes.AllCultures);
		
		for (int ctr = 0; ctr < specCulture.Length; ctr++)
		{
			string nameSpecCulture = "(none)";
			try
			{
				// Cultures with no specific form throw here and keep "(none)".
				nameSpecCulture = CultureInfo.CreateSpecificCulture(specCulture[ctr].Name).Name;
			}
			catch {}
			// The -12 widths left-align the first two columns in 12 characters so the lines line
			// up under the header.
			lines.Add(string.Format("{0,-12}{1,-12}{2}",
			                        specCulture[ctr].Name,
			                        nameSpecCulture,
			                        specCulture[ctr].EnglishName));
		}
		
		lines.Sort();
		Log.Warning("CULTURE   SPEC.CULTURE  ENGLISH NAME");
		Log.Warning("--------------------------------------------------------------");
		foreach( string line in lines)
		{
			Log.Warning(line);
		}
	}

	string RegionSpecificCode(string neutralCode)
	{
		if(neutralCode.Equals("en", System.StringComparison.InvariantCultureIgnoreCase))
			return "en-US";
		if(neutralCode.Equals("zh", System.StringComparison.InvariantCultureIgnoreCase))
			return "zh-CN";
		if(neutralCode.Equals("de", System.StringComparison.InvariantCultureIgnoreCase))
			return "de-DE";
		if(neutralCode.Equals("el", System.StringComparison.InvariantCultureIgnoreCase))
			return "el-GR";
		if(neutralCode.Equals("fr", System.StringComparison.InvariantCultureIgnoreCase))
			return "fr-FR";
		if(neutralCode.Equals("da", System.StringComparison.InvariantCultureIgnoreCase))
			return "da-DK";
		if(neutralCode.Equals("nl", System.StringComparison.InvariantCultureIgnoreCase))
			return "nl-NL";
		if(neutralCode.Equals("fi", System.StringComparison.InvariantCultureIgnoreCase))
			return "fi-FI";
		if(neutralCode.Equals("id", System.StringComparison.InvariantCultureIgnoreCase))
			return "id-ID";
		if(neutralCode.Equals("it", System.StringComparison.InvariantCultureIgnoreCase))
			return "it-IT";
		if(neutralCode.Equals("ja", System.StringComparison.InvariantCultureIgnoreCase))
			return "ja-JP";
		if(neutralCode.Equals("ko", System.StringComparison.InvariantCultureIgnoreCase))
			return "ko-KR";
		// Malay has no entry of its own and formats with US English.
		if(neutralCode.Equals("ms", System.StringComparison.InvariantCultureIgnoreCase))
			return "en-US";
		if(neutralCode.Equals("nb", System.StringComparison.InvariantCultureIgnoreCase))
			return "nb-NO";
		if(neutralCode.Equals("no", System.StringComparison.InvariantCultureIgnoreCase))
			return "nb-NO";
		if(neutralCode.Equals("pt", System.StringComparison.InvariantCultureIgnoreCase))
			return "pt-PT";
		if(neutralCode.Equals("ru", System.StringComparison.InvariantCultureIgnoreCase))
			return "ru-RU";
		if(neutralCode.Equals("es", System.StringComparison.InvariantCultureIgnoreCase))
			return "es-ES";
		if(neutralCode.Equals("sv", System.StringComparison.InvariantCultureIgnoreCase))
			return "sv-SE";
		if(neutralCode.Equals("th", System.StringComparison.InvariantCultureIgnoreCase))
			return "th-TH";
		if(neutralCode.Equals("tr", System.StringComparison.InvariantCultureIgnoreCase))
			return "tr-TR";
		if(neutralCode.Equals("vi", System.StringComparison.InvariantCultureIgnoreCase))
			return "vi-VN";


		// Any code not listed, including one that is already region-specific, ends here and
		// formats as "en-US".
		Log.Warning("RegionSpecificCode couldn't find " + neutralCode);
		return "en-US";
	}

	public void Setup(List<object> localizationData)
	{
		// Earlier tables are dropped, so each call replaces all text rather than merging.
		m_localizations = new Dictionary<string, Dictionary<string, string>>();

		if(localizationData != null)
		{
			for (int i = 0; i < localizationData.Count; i++) 
			{
				var entry = localizationData[i] as Dictionary<string,object>;
				var language = new Dictionary<string,string>();
				// Each entry must be a dictionary with a "Key" field; its other fields are locale
				// codes mapped to text.
				var keyValue = entry["Key"].ToString();

				foreach(var key in entry.Keys)
				{
					if(!key.Equals("Key"))
					{
						language.Add(key, entry[key].ToString());
					}
				}

				// Dictionary.Add throws if two entries share the same "Key".
				m_localizations.Add(keyValue, language);
			}

			// The callback only fires when a non-null list was given.
			if(onLocalizationLoaded != null)
			{
				onLocalizationLoaded();
			}
		}
	}

	public string GetLocalizedText(string localizationKey, string defaultText)
	{
		// The default text is returned for a missing key, a missing locale or an empty string.
		string retVal = defaultText;

		if(m_localizations.ContainsKey(localizationKey))
		{
			//There is an entry in the localizations
			var entry = m_localizations[localizationKey];

			// An empty string for the full code only logs a warning; it does not fall back to the
			// short code.
			if(entry.ContainsKey(m_localeCode))
			{
				//There is an entry in this entry for this locale
				if(entry[m_localeCode].Length > 0)
					retVal = entry[m_localeCode];
				else
					Log.Warning("Empty localization " + localizationKey + " for " + m_localeCode);
			}
			else
			{
				//there is no entry in this entry for this locale 
				var localeCode = GetShortLocaleCode();
				
				//there is an entry in this entry for the short version of this locale (ex. en-US => en)
				if(localeCode != null && entry.ContainsKey(localeCode))
				{
					if(entry[localeCode].Length > 0)
						retVal = entry[localeCode];
					else
						Log.Warning("Empty localization " + localizationKey + " for " + localeCode);
				}
				else
				{
					Log.Warning("Missing localization " + localizationKey + " for " + m_localeCode + " or " + localeCode);
				}
				
			}
		}
		else
		{
			//there is no entry in the localizations for this key
			Log.Warning("Missing localization key: " + localizationKey);
		}
		return retVal;
	}

	public string GetShortLocaleCode()
	{
		// For "en-US" this returns "en", for "ms" it returns "ms", and for an empty code it
		// returns null.
		string retVal = null;

		var locSplit = m_localeCode.Split(new char[] {'-'}, System.StringSplitOptions.RemoveEmptyEntries);

		if(locSplit.Length > 0)
		{
			retVal = locSplit[0];
		}

		return retVal;
	}


	/// <summary>
	/// Debug methods
	/// </summary>



	//a list of tables of localizations, in the order they were found
	List< List< object > > m_languageTables = new List<List<object>>();
	//the titles of the base languages, matching the indices of the previous list
	List< string > m_languageTitles = new List<string>();
	
	//the index (keyed on the previous to lists) of the current language table
	int m_currentLanguageIndex = 0;
	/// <summary>
	/// Guards the table scan so it runs only once, on the first increment or decrement.
	/// </summary>
	bool m_debugInitialised = false;
	
	void InitialiseOverrideLanguages()
	{
		if(m_debugInitialised) return;
		
		ClickerGameController ccControl = ClickerGameController.Instance;
		string currentLocale = Instance.DefaultLocalization;
		int index = 0;
		// Tables are indexed in the order the parsed data yields them, and titles share the same
		// indices.
		foreach (var entry in ccControl.ParseData) 
		{
			var entryName = entry.Key;
			if(entryName.Contains("Localizations_"))
			{
				m_languageTables.Add(entry.Value);
				
				// The first 14 characters are dropped as the "Localizations_" prefix, so
				// "Localizations_fr" gives "fr".
				var shortName = entryName.Remove(0,14);
				// Starting on the device's table means the first step moves to its neighbour.
				if(shortName == currentLocale)
				{
					//this table is for the same locale as the player uses on their device
					m_currentLanguageIndex = index;
				}
				m_languageTitles.Add (shortName);
				index++;
			}
		}
		
		m_debugInitialised = true;
		
	}

	void OverrideLanguage(int index)
	{
		ClickerGameController ccControl = ClickerGameController.Instance;

		// The table title becomes the locale code, so lookups read that table's column for it.
		DefaultLocalization = m_languageTitles[index];
		Instance.Setup(m_languageTables[index]);
		
	}
	
	public void IncrementOverrideLanguage()
	{
		if(!m_debugInitialised) InitialiseOverrideLanguages();
		
		m_currentLanguageIndex++;
		// Stepping past the last table wraps to the first.
		if(m_currentLanguageIndex >= m_languageTables.Count) 
		{
			m_currentLanguageIndex = 0;
		}
		
		OverrideLanguage(m_currentLanguageIndex);

	}
	
	public void DecrementOverrideLanguage()
	{
		if(!m_debugInitialised) InitialiseOverrideLanguages();

		m_currentLanguageIndex--;
		// Stepping below the first table wraps to the last.
		if(m_currentLanguageIndex < 0) 
		{
			m_currentLanguageIndex = m_languageTables.Count -1;
		}
		
		OverrideLanguage(m_currentLanguageIndex);
		
	}
	
	public string GetOverrideLanguageInfo()
	{
		// Before any override has run, the titles are empty and the short locale code is shown.
		var ourCode = (m_languageTitles != null && m_languageTitles.Count > 0) ? m_languageTitles[m_currentLanguageIndex] : GetShortLocaleCode();
		var realCode = m_currentCulture.Name;
		var engName = m_currentCulture.EnglishName;
		// The index is shown against the highest index, so with three tables the second reads "1 /
		// 2".
		var indexInfo = m_currentLanguageIndex + " / " + (m_languageTitles.Count - 1);
		
		return string.Format("Name:\t{0}\nOur Code:\t{1}\nActual Code:\t{2}\n{3}", engName, ourCode, realCode, indexInfo);
	}

}
