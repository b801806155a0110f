/*
 * Clicking this object sets the breadcrumbs singleton's optionsTapped flag; the pointer enter and
 * exit handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OptionsToStartMousePassThru : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData) {
        UnitySingleton<ManyScreensBreadCrumbs>.instance.optionsTapped = true;
    }

    public void OnPointerEnter(PointerEventData eventData) {
    }

    public void OnPointerExit(PointerEventData eventData) {
    }

    
}
