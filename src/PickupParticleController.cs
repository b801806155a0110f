/*
 * Drives a pickup's look: particle and marker start colours, an emissive grid tint, an icon
 * texture, and a spinning, pulsing icon. Start reapplies the serialized colour, icon and emit
 * state. OnEnable calls Start again, so that look is restored each time the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class PickupParticleController : MonoBehaviour
{
    [SerializeField]
    private Texture icon;

    [SerializeField]
    private Color color = Color.red;

    [SerializeField]
    private bool _emit = true;
    public bool emit { get { return _emit; } }

    public float emission = 5;

    public ParticleSystem[] particles;
    public ParticleSystem[] marker;

    public Renderer iconRenderer;
    public Renderer gridRenderer;

    public Vector3 rotation;

    public float scaleMin = 0.5f;
    public float scaleMax = 2f;
    public float scaleRate;
    private float _scale;

    void Start()
    {
        SetColor(color);
        SetIcon(icon);
        SetEmit(_emit);
    }

    private void OnEnable()
    {
        Start();
    }

    public void SetEmit(bool state)
    {
        // Switching emission off also recolours everything white, overwriting the stored colour. A
        // later SetColor is needed to bring the old colour back.
        if(!state)
        {
            SetColor(Color.white);
        }

        iconRenderer.enabled = state;
        gridRenderer.enabled = state;

        for (int i = 0; i < particles.Length; i++)
        {
            // Only the particles array is toggled here; the marker systems are left as they are.
            ParticleSystemEmissionRate.EnableEmission(particles[i], state);
        }

        this._emit = state;
    }

    public void SetIcon(Texture texture)
    {
        if (iconRenderer == null) return;
        // Reading material creates a per-renderer instance, so the texture change affects only
        // this icon.
        iconRenderer.material.mainTexture = texture;
        this.icon = texture;
    }

    public void SetColor(Color color)
    {
        this.color = color;

        for (int i = 0; i < particles.Length; i++)
        {
            SetParticleColor(particles[i], this.color);
        }

        for (int i = 0; i < marker.Length; i++)
        {
            SetParticleColor(marker[i], this.color);
        }

        if (gridRenderer)
        {
            gridRenderer.material.SetColor("_EmissionColor", this.color * emission);
        }
    }

    private void SetParticleColor(ParticleSystem system, Color color)
    {
        ParticleSystem.MainModule sys = system.main;
        sys.startColor = color;
    }

    [Button]
    void Update()
    {
        if (iconRenderer)
        {
            iconRenderer.transform.Rotate(rotation * Time.deltaTime);

            // The sine is mapped from -1..1 to 0..1, so the scale swings between scaleMin and
            // scaleMax. With 0.5 and 2, a value of 0.5 gives a scale of 1.25.
            float value = (Mathf.Sin(Time.time * scaleRate) + 1) * 0.5f;
            _scale = Mathf.Lerp(scaleMin, scaleMax, value);
            iconRenderer.transform.localScale = Vector3.one * _scale;
        }
    }
}
