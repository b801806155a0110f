/*
 * This is the base for game cameras. On Awake it discards any assigned camera and creates a child
 * from the CameraController prefab for its type. It then links CameraEffects, removes the minimap
 * indicator layer from culling, and starts disabled. At each round start, UpdateCameraState
 * enables the camera only when its type matches the game's selected camera type, and then applies
 * field of view, clip planes and effect quality. Otherwise it disables the camera together with
 * its shake and audio listener.
 */
using UnityEngine;

public abstract class GameCamera : IListenToMainGameEvents
{
	[System.Serializable]
	public enum Type
	{
		Tracking, // Tracks a vehicle. 
		Overhead, // Overhead, tracking vehicle position
		Fixed, // Fixed, independent of vehicle position
		FixedAngled,
		SplitScreen // Resulting type when in a split screen scenario.
	}

	[SerializeField] private Camera _camera;
	public Camera camera => _camera;
	public CameraEffects effects;

	public abstract Type GetCameraType();

	/// <summary>
	/// Compares against the camera type selected in the GameController's modifier row, so at most
	/// the cameras of that one type report enabled.
	/// </summary>
	public bool isEnabled => GameController.instance.cameraTypeRow.selected.type == GetCameraType();

	public GameObject GetCameraPrefab()
	{
		return GameEventSingleton<CameraController>.instance.GetCameraPrefab(GetCameraType());
	}

	[Range(1, 179)] public float fieldOfView = 60;
	public float nearClipPlane = 0.3f;
	public float farClipPlane = 1000;

	private void Awake()
	{
		// Any Camera component assigned in the inspector is destroyed and the reference cleared,
		// so a fresh prefab instance is always made below.
		if (camera)
		{
			UnityEngine.Object.Destroy(camera);
			_camera = null;
		}
		
		if (!camera)
		{
			InstatiateCamera();
		}
		
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;
		
		LinkEffects();

        //remove the mini map indicator from the cull mask, as it would just be wasting perofmance
        int minimapIndicatorMask = LayerMask.NameToLayer("MiniMapIndicator");
        // Clears only the minimap indicator layer's bit. For example, for layer 9 it ANDs the mask
        // with ~(1 << 9) and keeps every other layer.
        int newMask = camera.cullingMask & ~(1 << minimapIndicatorMask);
        camera.cullingMask = newMask;

		// Cameras stay off until a round start decides which type is active.
		DisableCamera();
	}

	[Button("Find Effects Controller", 0xFF, 0xFF, 0)]
	protected void LinkEffects()
	{
		if (camera == null)
		{
			return;
		}

		effects = camera.GetComponent<CameraEffects>();
	}

	protected void InstatiateCamera()
	{
		if (camera != null)
		{
			Debug.LogError("Cannot create a new camera as one already exists!", camera);
			return;
		}

		if (GameEventSingleton<CameraController>.instance == null)
		{
			Debug.LogError("Cannot create a new camera as the CameraController does not exist! Please perform this action with MainGameplay open.",
				this);
			return;
		}

		// The instance is parented to this object, so zero local position and rotation make the
		// camera follow this object exactly.
		var camObject = UnityEngine.Object.Instantiate(GetCameraPrefab(), this.transform);
		camObject.SetActive(true);
		_camera = camObject.GetComponent<Camera>();
		_camera.name = "Game Camera - " + GetCameraType();
		
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;

		LinkEffects();
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();

		UpdateCameraState();
		
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;
	}

	public void OnRoundStartFudge()
	{
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Order matters here: the camera is enabled before UpdateQuality applies its lens values and
	/// re-centres the effects.
	/// </summary>
	public virtual void UpdateCameraState()
	{
		if (!isEnabled)
		{
			DisableCamera();
			return;
		}
		
		camera.enabled = true;
		UpdateQuality();
	}

	/**************Disable Functions***************/
	public void DisableCamera()
	{
		camera.enabled = false;
		
		// Effects are relinked lazily, since DisableCamera runs from Awake and may run before the
		// effects are found.
		if (!effects)
		{
			LinkEffects();
		}

		if (effects)
		{
			effects.DisableEffects();
		}
	}

	public void UpdateCamera()
	{
		if (camera != null)
		{
			camera.fieldOfView = fieldOfView;
			camera.nearClipPlane = nearClipPlane;
			camera.farClipPlane = farClipPlane;
		}
	}

	[Button("Update Quality")]
	public void UpdateQuality()
	{
		UpdateCamera();

		if (!effects)
		{
			LinkEffects();
		}

		if (effects)
		{
			effects.UpdateQuality();
		}
	}
}
