/*
 * Persistent singleton that holds the default and current languages. Its static helpers load term
 * assets, wrap raw text in temporary terms and map language names or codes to the Language enum.
 * SetLanguage stores the new language before notifying listeners, so listeners that read
 * CurrentLanguage see the new value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores the translations, the language objects with references to translation 
/// indexes, and a namecode:index dictionary to "automatically" find terms.
/// </summary>
public class Localization : UnitySingletonPersistent<Localization> {

    /// <summary>
    /// Serialized so it can be set in the inspector, and LocalizedTerm.GetTerm falls back to this
    /// language when a translation is empty.
    /// </summary>
    [SerializeField]
    private Language defaultLanguage = Language.English;
    public Language currentLanguage = Language.English;

    public Language DefaultLanguage {
        get { return defaultLanguage; }
    }
    public Language CurrentLanguage {
        get { return currentLanguage; }
    }

    public void SetLanguage(Language language) {
        Debug.Log("set lang " + language);
        this.currentLanguage = language;
        TriggerLanguageSwitch();
    }

    void TriggerLanguageSwitch() {
        // Listeners are looked up fresh on every switch rather than registered in advance.
        IList<IListenToLanguageChange> UIScriptsToReload = InterfaceHelper.FindObjects<IListenToLanguageChange>(false);

        for (int i = 0; i < UIScriptsToReload.Count; i++) {
            UIScriptsToReload[i].OnLanguageChange(currentLanguage);
        }
    }


    // Static functions! Will make things easier elsewhere :) 
    /// <summary>
    /// For getting a common term out of the common terms folder
    /// </summary>
    public static LocalizedTerm GetCommonTerm(string key, bool returnNullIfNotFound = false) {
        // Common terms sit in a subfolder, so the key "Back" loads
        // LocalizationTerms/AAACommonTerms/Back.
        return LocalizedTerm.GetTermObject("AAACommonTerms/" + key, returnNullIfNotFound);
    }

    public static LocalizedTerm GetTermObject(string key, bool returnNullIfNotFound = false) {
        return LocalizedTerm.GetTermObject(key, returnNullIfNotFound);
    }

    public static LocalizedTerm GetTemporaryTerm(string hardCodedTextForNaughtyPeople) {
        // The term is created at runtime rather than loaded. Init fills every slot with empty
        // strings, then only the English slot is set, so other languages fall back to the default
        // language.
        LocalizedTerm term = ScriptableObject.CreateInstance<LocalizedTerm>();
        term.SetTerm(Language.English, hardCodedTextForNaughtyPeople);
        return term;
    }

    public static int LanguageCount {
        get {
            // GetTerm uses the enum value as a list index, so this count matches the list size
            // while the values run from zero without gaps.
            return System.Enum.GetValues(typeof(Language)).Length;
        }
    }

    public static Language GetLanguageFromString(string value) {
        switch (value) {
            case "English": case "en-us":
                return Language.English;
            case "French": case "fr-fr": case "fr-ca":
                return Language.French;
            case "German": case "de":
                return Language.German;
            case "Spanish": case "es":
                return Language.Spanish;
            case "SpanishLatin": case "Spanish Latin": case "es-la":
                return Language.SpanishLatin;
            case "Italian": case "it":
                return Language.Italian;
            case "Portuguese": case "PortugueseBrazillian": case "Portuguese Brazillian": case "ba":
                return Language.PortugueseBrazillian;
            // Unrecognised strings, including null, map to English rather than throwing.
            default:
                return Language.English;
        }
    }
}
