/*
 * Colors one trailer body's renderers and scales their emission. SetColor writes the color to the
 * emissive renderers. The base renderers also glow when the camera controller says cars should
 * render solid for the selected camera type; otherwise their emission is set to black. SetEmission
 * stores a multiplier and repaints with the last color. Awake can switch the body off at once when
 * _autoDisable is set.
 */
using UnityEngine;

public class TrailerBodyController : MonoBehaviour
{
	[System.Serializable]
	public struct TrailerRenderers
	{
		public Renderer[] baseRenderer;

		public Renderer[] emissiveRenderer;
	}

	public TrailerRenderers renderers;

	[Readonly]
	[SerializeField]
	private Color color;

	private TypedGameModifierRow<WorldModifierCameraType> cameraRow;

	[SerializeField]
	private bool _autoDisable;

	/// <summary>
	/// Multiplier applied to the color to get the emission color. SetEmission changes it and then
	/// repaints.
	/// </summary>
	[Readonly]
	private float _emission = 1f;

	public void OnBodyEnabled()
	{
	}

	public void OnBodyDisabled()
	{
	}

	private void Awake()
	{
		if (_autoDisable)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	private void Start()
	{
		cameraRow = GameController.instance.cameraTypeRow;
	}

	private void Update()
	{
	}

	public void SetEmission(float emission)
	{
		_emission = emission;
		SetColor(color);
	}

	public void SetColor(Color color)
	{
		this.color = color;
		// Scales every channel, alpha included. For example red (1, 0, 0, 1) with an emission of
		// 0.5 gives (0.5, 0, 0, 0.5).
		Color emissionColor = color * _emission;
		for (int i = 0; i < renderers.emissiveRenderer.Length; i++)
		{
			renderers.emissiveRenderer[i].material.SetColor("_EmissionColor", emissionColor);
		}
		for (int j = 0; j < renderers.emissiveRenderer.Length; j++)
		{
			renderers.emissiveRenderer[j].material.SetColor("_Color", this.color);
		}
		// The camera check is skipped, and base renderers go black, when there is no camera
		// controller or when Start has not yet picked up the camera row.
		if (GameEventSingleton<CameraController>.instance != null && cameraRow != null && GameEventSingleton<CameraController>.instance.ShouldCarsRenderSolidForType(cameraRow.selected.type))
		{
			for (int k = 0; k < renderers.baseRenderer.Length; k++)
			{
				renderers.baseRenderer[k].material.SetColor("_EmissionColor", emissionColor);
			}
		}
		else
		{
			for (int l = 0; l < renderers.baseRenderer.Length; l++)
			{
				renderers.baseRenderer[l].material.SetColor("_EmissionColor", Color.black);
			}
		}
	}
}
