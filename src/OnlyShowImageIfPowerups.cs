/*
 * Turns on an image as soon as a text label reads "Powerups"; this component never turns it off
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlyShowImageIfPowerups : MonoBehaviour
{
    public Image target;
    public Text source;

    void Start()
    {
    }

    void Update()
    {
        if(source.text == "Powerups")
        {
            target.enabled = true;
        }
    }
}
