/*
 * Sample component that pairs a plain string field with a LocalizedTerm, both tagged with
 * attributes naming that string.
 */
using UnityEngine;

[TermName("normalString")]
public class AutoLocalizeTest : MonoBehaviour {

    public string normalString;

    [AutoLocalize("normalString")]
    public LocalizedTerm myTerm;
}
