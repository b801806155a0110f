/*
 * A siren hat that alternates red and blue. Each frame a sine of real time picks which colour is
 * lit: that colour's shared material and light glow while the other side goes dark. Start gives
 * each colour group one material copy, so a single SetColor call updates every renderer in the
 * group.
 */
using UnityEngine;

public class PoliceHat : Hat
{
    public Renderer[] emissiveRed, emissiveBlue;
    public Material redMaterialShared, blueMaterialShared;
    public Light lightRed, lightBlue;

    [Readonly, SerializeField]
    private float _randomOffset;

    public Color red = Color.red;
    public Color blue = Color.blue;

    public float rate = 5;

    [SerializeField]
    private bool isCurrentlyRed;

    private void Start()
    {
        // The random phase keeps several hats from flashing in sync.
        _randomOffset = Random.value;

        if (redMaterialShared == null && emissiveRed.Length > 0)
        {
            redMaterialShared = new Material(emissiveRed[0].sharedMaterial);
        }

        if (blueMaterialShared == null && emissiveBlue.Length > 0)
        {
            blueMaterialShared = new Material(emissiveBlue[0].sharedMaterial);
        }

        foreach (var item in emissiveRed)
        {
            item.sharedMaterial = redMaterialShared;
        }

        foreach (var item in emissiveBlue)
        {
            item.sharedMaterial = blueMaterialShared;
        }
    }

    void Update()
    {
        // Real time keeps the flashing going when the time scale is zero. With rate 5, the colour
        // swaps about every 0.31 s.
        isCurrentlyRed = Mathf.Sin(Time.realtimeSinceStartup * rate * 2 + _randomOffset) > 0;

        UpdateColor(redMaterialShared, lightRed, red, isCurrentlyRed);
        UpdateColor(blueMaterialShared, lightBlue, blue, !isCurrentlyRed);
    }

    private void UpdateColor(Material material, Light light, Color color, bool enabled)
    {
        Color emission = color * ((enabled) ? this.emission : 0);

        material.SetColor("_EmissionColor", emission);

        if (enabled)
        {
            light.color = color;
        }

        // When both fields refer to the same light, it stays on and is only recoloured, instead of
        // being switched off and on.
        if (lightRed != lightBlue) light.enabled = enabled;
    }
}
