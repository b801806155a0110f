/*
 * Sets the renderer's material alpha to 1 for the current line and 0.1 otherwise.
 */
using UnityEngine;

public class StartingLine : MonoBehaviour
{
    private Renderer r;

    private void Start()
    {
        r = GetComponent<Renderer>();
    }

    public void SetCurrent(bool current)
    {
        r.material.SetColor("_Color", new Color(1,1,1, current ? 1 : 0.1f));
    }
}
