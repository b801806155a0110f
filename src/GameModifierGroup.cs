/*
 * On Awake the group collects every active category below it and sets each one's group field to
 * itself, overwriting any inspector value.
 */
using UnityEngine;

public class GameModifierGroup : MonoBehaviour {
    public LocalizedTerm title;
    public Sprite icon;
    [HideInInspector]
    public GameModifierCategory[] categories;

	void Awake () {
        categories = GetComponentsInChildren<GameModifierCategory> ();
        for (int i = 0; i < categories.Length; i++)
        {
            categories[i].group = this;
        }
	}
	
}
