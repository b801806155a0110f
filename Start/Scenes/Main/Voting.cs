// Builds the between-round voting screen's parts: the fading group, the choice prefab (icon, title,
// description and the players' vote ring), the refresh, cancel and vote buttons, and the rows a vote
// draws its choices from.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Voting
{
	public static void Build(VotingCanvas v, GameObject prefabs)
	{
		Make.Add<CanvasGroup>(v.gameObject);

		GameObject item = Make.UiChild(prefabs, "VotingItem");
		Make.Add<CanvasGroup>(item);
		MultiplePlayerSelect ring = Make.Add<MultiplePlayerSelect>(item);
		ring.pivot = item.GetComponent<RectTransform>();
		ring.circle = Make.Sprite();
		Make.Image(item, "Image");
		Make.Text(item, "Title");
		Make.Text(item, "Description");
		v.itemPrefab = item;

		// The refresh label sits on its button, which Display shows while refreshes are left.
		v.refreshButton = Make.Text(Make.UiChild(v.gameObject, "RefreshButton"), "Text");
		v.cancelButton = Make.Text(v.gameObject, "CancelButton", "Cancel").gameObject;
		v.voteButton = Make.Text(v.gameObject, "VoteButton", "Vote").gameObject;

		// A choice can come from any row with more than one option, except the voting rows.
		List<GameModifierRow> rows = new List<GameModifierRow>();
		foreach (GameModifierRow row in Object.FindObjectOfType<GameModifierTable>().GetComponentsInChildren<GameModifierRow>(true))
		{
			if (row.GetComponents<GameModifier>().Length > 1 && row.transform.parent.name != "Voting")
			{
				rows.Add(row);
			}
		}
		v.handpickedRowsToChooseFrom = rows.ToArray();
	}
}
