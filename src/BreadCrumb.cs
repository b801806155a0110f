/*
 * Click handlers for breadcrumbs in the multi-screen menu. A click on the logo goes back to the
 * main menu through ManyScreensCanvas.BackToMainMenu, and a click on a breadcrumb goes back to the
 * screen stored in its canvas field.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BreadCrumbLogoMousePassThru : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		ManyScreensCanvas.BackToMainMenu();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Do nothing
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Do nothing
	}
}

public class BreadCrumbMousePassThru : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	/// <summary>
	/// The screen that ManyScreensCanvas.BackTo returns to when this breadcrumb is clicked.
	/// </summary>
	public ManyScreensCanvas canvas;

	public void OnPointerClick(PointerEventData eventData)
	{
		ManyScreensCanvas.BackTo(canvas);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Do nothing
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Do nothing
	}
}
