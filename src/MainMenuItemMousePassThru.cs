/*
 * Sends mouse events on a menu row to the owner found above it: a SettingsUI if there is one,
 * otherwise MainMenuCanvas. Hovering focuses the row. A click focuses and then selects: on the
 * main menu only in the MainMenu state, and in settings it also calls Right.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuItemMousePassThru : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	private MainMenuCanvas parent;
	private SettingsUI settingsParent;

	void Start()
	{
		parent = GetComponentInParent<MainMenuCanvas>();
		settingsParent = GetComponentInParent<SettingsUI>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (settingsParent == null)
		{
			if (parent.state == MainMenuCanvas.State.MainMenu)
			{
				OnPointerEnter(eventData);
				parent.Select();
			}
		}
		else
		{
			OnPointerEnter(eventData);
			settingsParent.Select();
			settingsParent.Right();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (settingsParent == null)
		{
			parent.Focus(this);
		}
		else
		{
			settingsParent.Focus(this);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Do nothing
	}
}
