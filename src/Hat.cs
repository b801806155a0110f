/*
 * Gives every renderer in baseRenderers one runtime copy of the first renderer's material. This
 * lets SetColor tint all of them at once through the emission colour scaled by emission.
 */
using UnityEngine;

public class Hat : MonoBehaviour
{
    public enum Type
    {
        PoliceSiren,
        BucketSiren,
        Chopper,
        Disco,
        Rabbit,
        AlienAntenna,
        Viking,
        Crown
    }

    [Readonly]
    public PlayerObj owner;
    public Type type = Type.PoliceSiren;
    [Readonly, SerializeField]
    private Color color;
    public Renderer[] baseRenderers;

    private Material sharedMaterial;

    public float emission = 1f;

    public void Awake()
    {
        // With no renderers there is nothing to copy, so sharedMaterial stays null and SetColor
        // only stores the colour.
        if (sharedMaterial == null && baseRenderers.Length > 0)
        {
            sharedMaterial = new Material(baseRenderers[0].sharedMaterial);
        }

        foreach (var item in baseRenderers)
        {
            item.sharedMaterial = sharedMaterial;
        }
    }

    public void SetColor(Color color)
    {
        this.color = color;

        if (sharedMaterial)
        {
            // For example, colour (1,0,0) with emission 2 gives an emission colour of (2,0,0), a
            // brighter glow.
            sharedMaterial.SetColor("_EmissionColor", this.color * emission);
        }
    }
}
