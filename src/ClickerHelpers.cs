/*
 * Static helpers used across the game UI for parenting and resetting GameObjects, formatting
 * durations, formatting large numbers with spelled-out scale names, parsing enums without
 * exceptions, destroying objects, and checking the offline state. Every number printer goes
 * through ClickerDoubleFormattedComponents, which returns a two-element array of number text and
 * suffix text. Its callers then join and trim those parts, strip zero decimals, or split them
 * across labels. Formatting reads LocalizationManager's current culture and localized strings, so
 * the output changes with the active language.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public static class ClickerHelpers
{
    /// <summary>
    /// One scale name per power of a thousand, starting at Million: entry i stands for 10^(6+3i),
    /// so index 0 covers exponents 6 to 8 and index 35 covers 111 to 113. Each name doubles as the
    /// fallback text and part of the key for its localized lookup.
    /// </summary>
    static string[] wordSuffixes = new string[]{
        "Million",
        "Billion",
        "Trillion",
        "Quadrillion",
        "Quintillion",
        "Sextillion",
        "Septillion",
        "Octillion",
        "Nonillion",
        "Decillion",
        "Undecillion",
        "Duodecillion",
        "Tredecillion",
        "Quattuordecillion",
        "Quindecillion",
        "Sexdecillion",
        "Septdecillion",
        "Octodecillion",
        "Novemdecillion",
        "Vigintillion",
        "Unvigintillion",
        "Duovigintillion",
        "Trevigintillion",
        "Quattuorvigintillion",
        "Quinvigintillion",
        "Sexvigintillion",
        "Septvigintillion",
        "Octovigintillion",
        "Novemvigintillion",
        "Trigintillion",
        "Untrigintillion",
        "Duotrigintillion",
        "Tretrigintillion",
        "Quattuortrigintillion",
        "Quintrigintillion",
        "Sextrigintillion",
    };

    // for 3DUI, this will add an objectChild to objectRoon, while correctly parenting it, and also applying the correct layer
    public static void AttachObjectToObject(GameObject child, GameObject root, bool show = true, bool blankRotation = true, bool setLayer = true, bool blankRotationRecursive = false)
    {
        // If either side is null, the method logs and returns without changing anything.
        if (child == null || root == null)
        {
            MelriLor.Core.Log.Debug("child=" + child + " --> root=" + root);
            return;
        }

        // Detaching first makes the identity rotation below apply in world space. Reassigning the
        // parent then keeps that world pose, so without any blanking the child stays where it was
        // in the world instead of snapping onto the root.
        child.transform.parent = null;

        if (blankRotation)
        {
            child.transform.rotation = Quaternion.identity;
        }

        child.transform.parent = root.transform;
        if (setLayer)
        {
            // The whole subtree takes the root's layer, so layer-based culling and raycasts treat
            // the child like the root.
            SetLayerRecursively(child, root.layer);
        }

        NGUITools.SetActiveSelf(child, show);

        // The recursive reset zeroes position and rotation and sets unit scale on every descendant
        // too. The plain branch resets only the child itself, relative to root.
        if (blankRotationRecursive)
        {
            BlankTransformRecursively(child);
        }
        else if (blankRotation)
        {
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
        }
    }

    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) return;
        go.layer = layerNumber;
        Transform trans = go.transform;
        int childCount = trans.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform childTrans = trans.GetChild(i);
            if (childTrans == null)
                continue;
            SetLayerRecursively(childTrans.gameObject, layerNumber);
        }
    }

    public static void BlankTransformRecursively(GameObject go)
    {
        if (go == null) return;
        Transform trans = go.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        int childCount = trans.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform childTrans = trans.GetChild(i);
            if (childTrans == null)
                continue;
            BlankTransformRecursively(childTrans.gameObject);
        }
    }

    /// <summary>
    /// Builds compact text from a count of seconds, using the largest nonzero unit. For 3725, hr is
    /// 1, min is 2 and sec is 5; the hours template is chosen and seconds are dropped. 125 gives
    /// "2m 05s" and 7 gives "07s". Minutes and seconds are padded to two digits, hours are not.
    /// </summary>
    public static string DoubleToTime(double toConvert)
    {
        double hr = Math.Floor(toConvert / 3600.0f);
        double min = Math.Floor((toConvert % 3600.0f) / 60.0f);
        // Taking the whole value modulo 60 gives the seconds within the current minute.
        double sec = Math.Floor((toConvert % 60.0f));

        if (hr > 0)
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Hours_Minutes_Short", "{0}h {1}m");
            formattedString = string.Format(formattedString, hr.ToString(), min.ToString("00"));
            return formattedString;
        }
        else if (min > 0)
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Minutes_Short", "{0}m {1}s");
            formattedString = string.Format(formattedString, min.ToString(), sec.ToString("00"));
            return formattedString;
        }
        else
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Seconds_Short", "{0}s");
            formattedString = string.Format(formattedString, sec.ToString("00"));
            return formattedString;
        }
    }

    /// <summary>
    /// Uses the same split as DoubleToTime but with wordy, unpadded templates. 3725 gives "1 hours
    /// 2 minutes", and 125 gives "2 minutes" with the seconds discarded, so seconds only appear for
    /// values under a minute.
    /// </summary>
    public static string DoubleToTimeLongVersion(double toConvert)
    {
        double hr = Math.Floor(toConvert / 3600.0f);
        double min = Math.Floor((toConvert % 3600.0f) / 60.0f);
        double sec = Math.Floor((toConvert % 60.0f));

        if (hr > 0)
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Hours_Minutes", "{0} hours {1} minutes");
            formattedString = string.Format(formattedString, hr.ToString(), min.ToString());
            return formattedString;
        }
        else if (min > 0)
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Minutes", "{0} minutes");
            formattedString = string.Format(formattedString, min.ToString());
            return formattedString;
        }
        else
        {
            string formattedString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Seconds", "{0} seconds");
            formattedString = string.Format(formattedString, sec.ToString());
            return formattedString;
        }
    }

    /// <summary>
    /// Money goes through the cash printer. Any other cash type prints as a quantity with an empty
    /// item name, which leaves a trailing space in the result.
    /// </summary>
    public static string FormatCost(double amount, ClickerConstants.CashType cashType, int precision = 2)
    {
        if (cashType == ClickerConstants.CashType.Money)
        {
            return PrettyPrintCash(amount, precision);
        }
        else
        {
            return PrettyPrintQuantity(amount, string.Empty, precision);
        }
    }

    public static string PrettyPrintCash(double amount, int precision = 2)
    {
        return PrettyPrintDouble(amount, precision);
    }

    public static string PrettyPrintQuantity(double amount, string item, int precision = 2)
    {
        return PrettyPrintDouble(amount, precision) + " " + item;
    }

    /// <summary>
    /// Trimming removes the joining space when the suffix is empty, as it is for every amount below
    /// a million.
    /// </summary>
    public static string PrettyPrintDouble(double amount, int precision = 2, bool shortSuffix=false)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision, shortSuffix);
        return (components[0] + " " + components[1]).Trim();
    }

    public static string PrettyPrintDoubleStripZeroes(double amount, int precision = 2, bool shortSuffix=false)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision, shortSuffix);
        return (StripZeroDecimals(components[0]) + " " + components[1]).Trim();
    }

    /// <summary>
    /// These obsolete overloads write to NGUI UILabel and never request short suffixes; the
    /// UnityEngine.UI.Text overloads below do the same work.
    /// </summary>
    [System.Obsolete("This is deprecated. Use the UGUI method")]
    public static void PrettyPrintDoubleWithTwoLabels(double amount, UILabel amountLabel, UILabel suffixLabel, int precision = 2)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision);
        if (amountLabel != null)
            amountLabel.text = components[0].Trim();
        if (suffixLabel != null)
            suffixLabel.text = components[1].Trim();
    }

    [System.Obsolete("This is deprecated. Use the UGUI method")]
    public static void PrettyPrintDoubleWithLabel(double amount, UILabel amountLabel, int precision = 2)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision);
        if (amountLabel != null)
            amountLabel.text = (components[0] + " " + components[1]).Trim();
    }

    [System.Obsolete("This is deprecated. Use the UGUI method")]
    public static void PrettyPrintDoubleWithLabelStrippingZeros(double amount, UILabel amountLabel, int precision = 2)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision);
        if (amountLabel != null)
            amountLabel.text = (StripZeroDecimals(components[0]) + " " + components[1]).Trim();
    }

    /// <summary>
    /// Unlike the single-label Text overloads, this one always asks for long suffixes. Each label
    /// is left untouched when it is null.
    /// </summary>
    public static void PrettyPrintDoubleWithTwoLabels(double amount, UnityEngine.UI.Text amountLabel,UnityEngine.UI.Text suffixLabel, int precision = 2)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision,false);
        if (amountLabel != null)
            amountLabel.text = components[0].Trim();
        if (suffixLabel != null)
            suffixLabel.text = components[1].Trim();
    }

    public static void PrettyPrintDoubleWithLabel(double amount, UnityEngine.UI.Text amountLabel, int precision = 2, bool shortSuffix = false)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision, shortSuffix);
        if (amountLabel != null)
            amountLabel.text = (components[0] + " " + components[1]).Trim();
    }

    public static void PrettyPrintDoubleWithLabelStrippingZeros(double amount, UnityEngine.UI.Text amountLabel, int precision = 2, bool shortSuffix = false)
    {
        string[] components = ClickerDoubleFormattedComponents(amount, precision, shortSuffix);
        if (amountLabel != null)
        {
            amountLabel.text = (StripZeroDecimals(components[0]) + " " + components[1]).Trim();
        }
    }

    /// <summary>
    /// Drops the decimals of a formatted number when they are all zeros, in the culture's own
    /// separator: "5.00" gives "5", while "1,005.00" gives "1,005" and "12.005" stays.
    /// </summary>
    static string StripZeroDecimals(string number)
    {
        string decPoint = LocalizationManager.Instance.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // If the text has no decimal separator, as with precision 0, the number comes back
        // unchanged.
        int index = number.LastIndexOf(decPoint);
        if (index != -1 && number.Substring(index + decPoint.Length).Trim('0').Length == 0)
        {
            return number.Substring(0, index);
        }
        return number;
    }
    
    /// <summary>
    /// Splits an amount into display text and a scale suffix. Below one million, the full value is
    /// formatted with N{precision} and the suffix is empty; below 1e111 a named scale is used;
    /// above that the result is scientific text. Negative amounts always take the first branch. NaN
    /// and infinity reach the last branch.
    /// </summary>
    public static string[] ClickerDoubleFormattedComponents(double amount, int precision = 2,bool shortSuffix = false)
    {
        // handle number formatting
        string displayNumber = string.Empty;
        string suffixString = string.Empty;
        string formatString = "N" + precision;

        System.Globalization.CultureInfo culture = LocalizationManager.Instance.CurrentCulture;

        if (amount < 1e6)
        {
            displayNumber = amount.ToString(formatString,culture);
            suffixString = string.Empty;
        }
        else if (amount < 1e111)
        {
            // The named-scale branch ignores precision and always shows two decimals.
            formatString = "N2";

            // Four-digit scientific text supplies the exponent. For example, 12,345,678 gives
            // mantissa 1.2346 and exponent 7; 7/3 is 2, which selects wordSuffixes[0], Million.
            string doubleString = amount.ToString("e4");
            string[] split = doubleString.Split(new string[] { "e+" }, StringSplitOptions.None);
            double doubleComponent = Convert.ToDouble(split[0]);
            int expComponent = Convert.ToInt32(split[1]);
            int suffixIndex = (expComponent / 3);
            // Subtracting 2 lines the exponent groups up with the table, because exponents 6 to 8
            // form group 2. Rounding can lift the exponent to 111 for values just under 1e111, and
            // that maps to the last entry.
            suffixString = wordSuffixes[suffixIndex - 2];
            if (shortSuffix)
            {
                // The localized key is built from the English scale name, with a _Short variant
                // for abbreviated suffixes; the English name is the fallback text.
                suffixString = LocalizationManager.Instance.GetLocalizedText("Suffix_" + suffixString + "_Short", suffixString);
            } else
            {
                suffixString = LocalizationManager.Instance.GetLocalizedText("Suffix_" + suffixString, suffixString);
            }
            // The exponent remainder shifts the mantissa back into the 1 to 999 range. For
            // 12,345,678 the remainder is 1, which gives 12.346 and the display "12.35".
            int utilVal = expComponent % 3;
            displayNumber = (doubleComponent * Math.Pow(10.0, (double)utilVal)).ToString(formatString, culture);
        }
        else
        {
            // Beyond the named scales, the mantissa keeps two digits and the suffix shows the raw
            // exponent. 1.5e120 gives "1.50" at the default precision and "E+120", plus the
            // localized illion text when long suffixes are wanted.
            string doubleString = amount.ToString("e2",culture);
            string[] split = doubleString.Split(new string[] { "e+" }, StringSplitOptions.None);
            if (split.Length == 2)
            {
                double doubleComponent = Convert.ToDouble(split[0], culture);
                int expComponent = Convert.ToInt32(split[1], culture);

                displayNumber = doubleComponent.ToString(formatString, culture);

                if (shortSuffix)
                {
                    suffixString = "E+" + expComponent;
                }
                else
                {
                    suffixString = "E+" + expComponent + LocalizationManager.Instance.GetLocalizedText("Suffix_Illion", " illion");

                }
            }
            else
            {

                // NaN and infinity land here because their text contains no exponent, so both
                // returned parts stay empty.
                MelriLor.Core.Log.Debug("Could not split components for string: " + doubleString);
            }
        }

        return new string[] { displayNumber, suffixString };
    }

    public static bool TryParseEnum<TEnum>(string value, out TEnum result)
        where TEnum : struct
    {
        return TryParseEnum(value, false, out result);
    }

    /// <summary>
    /// Throws if TEnum is not an enum type. Blank input counts as a failed parse, and any exception
    /// from Enum.Parse becomes false with result set to default. Enum.Parse also accepts numeric
    /// text, so "5" succeeds even when no member has that value.
    /// </summary>
    public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum result)
        where TEnum : struct
    {
        var enumType = typeof(TEnum);

        if (!enumType.IsEnum)
        {
            throw new ArgumentException(string.Format("Type '{0}' is not an enum", enumType.FullName));
        }

        if (IsNullOrWhiteSpace(value))
        {
            result = default(TEnum);
            return false;
        }

        try
        {
            result = (TEnum) Enum.Parse(enumType, value, ignoreCase);
            return true;
        }
        catch (Exception)
        {
            result = default(TEnum);
            return false;
        }
    }

    private static bool IsNullOrWhiteSpace(string value)
    {
        if (value == null)
        {
            return true;
        }

        if (value.Length == 0)
        {
            return true;
        }

        return string.IsNullOrEmpty(value.Trim());
    }
    
    /// <summary>
    /// In play mode the deferred Destroy is used, which finishes at the end of the frame. Outside
    /// play mode Destroy is not allowed, so DestroyImmediate runs instead. A null argument is
    /// ignored.
    /// </summary>
    public static void DestroyObject(GameObject obj)
    {
        if (obj != null)
        {
            if( Application.isPlaying )
            {
                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }
    }

    /// <summary>
    /// When the network state is Offline, shows the offline popup and returns true so the caller
    /// can abort its action. Any other state returns false without showing anything.
    /// </summary>
    public static bool ShowErrorIfOffine() 
    {
        if (MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.State.Offline)
        {
            MessagePopup.ShowOfflineMessage();
            return true;
        }
        return false;
    }
}
