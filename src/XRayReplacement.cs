/*
 * On enable, even in the editor, gives the camera XRayShader as its replacement shader under the
 * XRay tag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class XRayReplacement : MonoBehaviour
{
    public Shader XRayShader;

    void OnEnable()
    {
        GetComponent<Camera>().SetReplacementShader(XRayShader, "XRay");
    }
}
