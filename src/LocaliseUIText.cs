/*
 * Writes the term's current-language text into the sibling Text component on Start, on every
 * enable and on each language change. GetStrings reports that displayed text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocaliseUIText : MonoBehaviour, Localizable, IListenToLanguageChange {

    public LocalizedTerm term;

    void Start() {
        GetComponent<Text>().text = (string)term;
    }

    public List<string> GetStrings() {
        // This returns what the Text shows now, which is the result of the last refresh rather
        // than a fresh read of the term.
        return new List<string>() { GetComponent<Text>().text };
    }

    public void OnLanguageChange(Language newLanguage) {
        Start();
    }

    void OnEnable() {
        Start();
    }
}
