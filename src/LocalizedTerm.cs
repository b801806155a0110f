using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a term, has an entry for each supported language.
/// </summary>
[CreateAssetMenu(menuName = "Localized Term (Basic)", order = 2)]
public class LocalizedTerm : ScriptableObject {

    const string empty = "";

    #region INSPECTOR
    public bool tagAsNeedsTranslating = false;
    public List<string> values;

    #endregion

    #region NON_INSPECTOR

    [System.NonSerialized]
    public string key;
    [System.NonSerialized]
    public string instanceID;

    public string description;
    #endregion


    public int Length { get { return GetTerm().Length; } }

    #region LANGUAGE
    public string GetTerm(string defaultValue = empty) {
        return GetTerm(Localization.instance.CurrentLanguage, defaultValue: defaultValue);
    }

    /// <summary>
    /// For getting the translations out of the object
    /// </summary>
    /// <param name="defaultValue">If this translation isn't found in the object iteration its translating to, what should be returned? empty string/null, or your own custom value?</param>
    public string GetTerm(Language language, string defaultValue = empty, bool revertToEnglish = true) {
        // work out which index we're after
        int index = (int)language;

        string val = null;
        // The language enum value is the list index, so a short or missing list yields the
        // fallback instead of throwing.
        if (values != null && index < values.Count) {
            val = values[index];
        }

        if (string.IsNullOrEmpty(val)) {
            // Falls back once to the default language; the recursion stops because the default
            // language never reverts again.
            return revertToEnglish && language != Localization.instance.DefaultLanguage ? GetTerm(Localization.instance.DefaultLanguage, defaultValue, true) : defaultValue;
        } else {
            return val;
        }
    }

    public void SetTerm(Language language = Language.English, string value = empty) {
        // work out which index we're after
        int index = (int)language;
        Init(); // returns if already init
        // Init already padded the list to LanguageCount, so this branch only runs for an index
        // beyond the enum range, where Insert throws.
        if (index >= values.Count) {
            values.Insert(index, value);
        } else {
            values[index] = value;
        }
    }

    /// <summary>
    /// Lets a term be assigned straight to string fields such as Text.text; a null term gives an
    /// empty string.
    /// </summary>
    public static implicit operator string(LocalizedTerm t) {
        if (t == null) return empty;
        return t.GetTerm();
    }

    /// <summary>
    /// Non-null text becomes a temporary English-only term; null goes through the normal key
    /// lookup.
    /// </summary>
    public static explicit operator LocalizedTerm(string s) {
        if (s == null) return Localization.GetTermObject(empty);
        return Localization.GetTemporaryTerm(s);
    }

    public override string ToString() {
        return GetTerm();
    }

    /// <summary>
    /// Put code in here that you want to be run both when the asset is created, and also after it's loaded from disk (after domain reloads / when the application runs) 
    /// </summary>
    public void Init() {
        if (values == null ) {
            values = new List<string>(System.Enum.GetValues(typeof(Language)).Length);
        }
        string v = empty;
        // Padding copies the first entry, so a term with only English shows English in every
        // language until translated.
        if (values.Count > 0) v = values[0];

        // Ensures SetTerm can index any language directly.
        while (values.Count < Localization.LanguageCount) {
            values.Add(v);
        }
    }

    #endregion


    #region CONSTRUCTORS / BUILDERS
    public static LocalizedTerm GetTermObject(string key, bool returnNullIfNotFound = false) {
        LocalizedTerm result = Resources.Load<LocalizedTerm>("LocalizationTerms/" + key);
        if (result == null) {
            if (returnNullIfNotFound) return null;
            // Missing keys resolve to the _KeyNotFound asset unless the caller asked for null.
            result = Resources.Load<LocalizedTerm>("LocalizationTerms/_KeyNotFound");
        }
        return result;
    }

    #endregion
}
