/*
 * A component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsMenuItemMousePassThru : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
