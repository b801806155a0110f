/*
 * Plays a pair of coloured particle death-cube effects when the vehicle dies and turns them off in
 * timed steps. OnVehicleDied tints both renderers with a fully saturated player colour and
 * activates the systems with a vertical size. It then stops the main emission after half a second
 * and deactivates the main system three seconds later. Round start deactivates the main system at
 * once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathEffect : IListenToMainGameEvents
{
	public ParticleSystem DeathCubeEffect;
	public ParticleSystem subDeathCubeEffect;
	private VehicleController _myVehicle;
	public float maxCubeHeight = 15;
	private Renderer mainRenderer;
	private Renderer subRenderer;

	// Use this for initialization
	void Start ()
	{
		_myVehicle = this.GetComponentInChildren<VehicleController>();
		this.mainRenderer = this.DeathCubeEffect.GetComponent<Renderer>();
		this.subRenderer = this.subDeathCubeEffect.GetComponent<Renderer>();
	}
	
	public override void OnRoundStart()
	{
		DisableDeathCubes();
		base.OnRoundStart();
	}

	void DetermineColour()
	{
		Color colour = SaturateColour(_myVehicle.player.Color);

		this.mainRenderer.material.color = colour;
		this.subRenderer.material.color = colour;

		this.mainRenderer.material.SetColor("_EmissionColor", colour);
		this.subRenderer.material.SetColor("_EmissionColor", colour); 
	}

	public Color SaturateColour(Color playerColor)
	{
		// Keeps only the hue: a dull red (0.6, 0.3, 0.3) becomes pure red (1, 0, 0).
		float h = 0, s = 0, v = 0;
		Color.RGBToHSV(playerColor, out h, out s, out v);
		s = 1;
		v = 1;
		return Color.HSVToRGB(h, s, v);
	}

	public void OnVehicleDied()
	{
		DetermineColour();
		EnableDeathCubes(maxCubeHeight);
		Invoke("DisableDeathCubesOverTime", 0.5f);
	}
	private void EnableDeathCubes(float height)
	{
		// Heights below 1 show only the main cubes.
		if (height < 1f)
		{
			this.subDeathCubeEffect.gameObject.SetActive(false);
		}
		else
		{
			this.subDeathCubeEffect.gameObject.SetActive(true);

		}
		this.DeathCubeEffect.gameObject.SetActive(true);

		ParticleSystem.SizeOverLifetimeModule mainSize = DeathCubeEffect.sizeOverLifetime;
		ParticleSystem.SizeOverLifetimeModule subSize = subDeathCubeEffect.sizeOverLifetime;

		mainSize.yMultiplier = height;
		// The secondary cubes are about a third as tall, e.g. a height of 15 gives roughly 5.
		subSize.yMultiplier = height * 0.333f;
	}

	private void DisableDeathCubesOverTime()
	{
		// Parameterless overload so Invoke can reach it by name, using a 3-second delay.
		DisableDeathCubesOverTime(3);
	}

	private void DisableDeathCubesOverTime(float duration)
	{
		this.DeathCubeEffect.Stop();
		// Only the main system is stopped and deactivated here; the secondary system stays as
		// EnableDeathCubes left it.
		Invoke("DisableDeathCubes", duration);
	}

	private void DisableDeathCubes()
	{
		this.DeathCubeEffect.Stop();
		this.DeathCubeEffect.gameObject.SetActive(false);
	}
}
