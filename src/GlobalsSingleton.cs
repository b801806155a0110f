/*
 * Scene component that publishes itself through Globals.instance and owns the per-player colours
 * and emissive materials. Awake snapshots the inspector colours and builds one material per colour
 * from the first assigned material. The Set methods then keep the colour, the material emission
 * and the colour-change event in step.
 */
using UnityEngine;

public class GlobalsSingleton : UnitySingleton<GlobalsSingleton> {
	
	public AnimationCurve shrinkPopCurve;
	public bool eightPlayerMode = false;
	public Color[] playerColours;
	public Material[] playerMaterials;
	
	[HideInInspector]
	public Color[] originalPlayerColours;
	public float playerMaterialEmission = 1.5f;
	public Canvas alwaysOnTopCanvas;
	
	public string[] hardCodedNames;				// If names are empty, use these
	public Texture2D[] hardCodedProfilePics;	// If pics are empty, use these
	public ExplosionOption endRoundExplosion;
	
	[HideInInspector]
	public int numFixUpdates;
	
	void Awake()	{
		Globals.instance = this;
		// Copies the starting colours so later SetPlayerColour calls leave them untouched.
		originalPlayerColours = new Color[playerColours.Length];
		for (int i=0; i<playerColours.Length; i++)
			originalPlayerColours[i] = playerColours[i];
		var originMat = playerMaterials[0];
		// Replaces the array so there is exactly one cloned material per colour, which needs at
		// least one material assigned.
		playerMaterials = new Material[playerColours.Length];
		for (int i=0; i<playerColours.Length; i++)
		{
			playerMaterials[i] = new Material(originMat);
			playerMaterials[i].name = "Player Material " + i;
			playerMaterials[i].SetColor("_EmissionColor", playerColours[i]*playerMaterialEmission);
		}
		
	}
	
	void FixedUpdate()
	{
		// Counts the physics steps since this component started.
		numFixUpdates += 1;
	}
	
	public Color GetPlayerColour(PlayerObj player)	{
		// A null player falls back to player 0's colour.
		if (player == null)
			return GetPlayerColour(0);
		return GetPlayerColour(player.playerNumber);
	}
	
	public Color GetPlayerColour(int playerNumber)	{
		return playerColours[playerNumber];
	}
	
	public void SetPlayerColour(PlayerObj player, Color color, bool invokeEvent=true)	{
		if (player == null)
			return;
		SetPlayerColour(player.playerNumber, color, invokeEvent);
	}
	
	public void SetPlayerColour(int playerNumber, Color color, bool invokeEvent=true)	{
		// An unchanged colour skips both the material update and the event.
		if (color.Equals(playerColours[playerNumber]) == false)
		{
			playerColours[playerNumber] = color;
			playerMaterials[playerNumber].SetColor("_EmissionColor", color*playerMaterialEmission);
			if (invokeEvent == true)
				GameEventExecutor.OnColourChange(GameController.instance, GameController.instance.playerObjs[playerNumber]);
		}
	}
	
	public Material GetPlayerMaterial(PlayerObj player)	{
		return GetPlayerMaterial(player.playerNumber);
	}
	
	public Material GetPlayerMaterial(int playerNumber)	{
		return playerMaterials[playerNumber];
	}

}
