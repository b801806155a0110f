// Stand-in for the Steamworks.NET SteamManager script: the local user is signed in while it lives; no app id or ownership.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public const uint AppID = 0;

	static SteamManager instance;

	public static bool Initialized
	{
		get { return instance != null; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
