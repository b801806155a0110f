/*
 * Loads the term asset for key into the sibling Text on Start and again on each language change,
 * using the implicit string conversion.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestLoadKey : MonoBehaviour, IListenToLanguageChange {

    public string key;

    void Start() {
        GetComponent<Text>().text = Localization.GetTermObject(key);
    }
    void Update() {

    }

    public void OnLanguageChange(Language newLanguage) {
        Start();
    }

}
