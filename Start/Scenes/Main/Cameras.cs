// Builds the cameras of each camera type: the tracking camera, the fixed and fixed-angled cameras
// of a track, the split-screen controller with a camera on each car, the minimap with its car
// markers, and the photo mode camera the pause menu opens.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static class Cameras
{
	/// <summary>
	/// The camera prefabs of the main scene's CameraController, the split-screen controller, the
	/// minimap and the photo mode camera.
	/// </summary>
	public static void Build(GameObject prefabs)
	{
		CameraController controller = Object.FindObjectOfType<CameraController>();
		controller.fixedCameraPrefab = CameraPrefab(prefabs, "Fixed Camera");
		controller.fixedAngledCameraPrefab = CameraPrefab(prefabs, "Fixed Angled Camera");
		controller.splitscreenCameraPrefab = CameraPrefab(prefabs, "Split Screen Camera");
		Make.Add<PostProcessLayer>(controller.splitscreenCameraPrefab);

		// A viewport set for one to four screens: the whole screen, left and right halves, quarters.
		SplitScreenCameraController split = Make.Add<SplitScreenCameraController>(Make.Root("SplitScreenCameraController"));
		Rect[] quarters = { new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f) };
		split.viewportsForPlayerNumbers = new SplitScreenCameraController.ViewportSet[]
		{
			new SplitScreenCameraController.ViewportSet { viewports = new Rect[] { new Rect(0, 0, 1, 1) } },
			new SplitScreenCameraController.ViewportSet { viewports = new Rect[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) } },
			new SplitScreenCameraController.ViewportSet { viewports = new Rect[] { quarters[0], quarters[1], quarters[2] } },
			new SplitScreenCameraController.ViewportSet { viewports = quarters },
		};

		// The minimap: an image of the minimap camera's render texture, 200 high, on a pivot.
		Canvas canvas = Make.Canvas("MiniMap Canvas");
		RectTransform center = Make.UiChild(canvas.gameObject, "CenterPivot").GetComponent<RectTransform>();
		RectTransform single = Make.UiChild(canvas.gameObject, "SinglePlayerPivot").GetComponent<RectTransform>();
		RawImage image = Make.Add<RawImage>(Make.UiChild(center.gameObject, "MiniMap"));
		image.rectTransform.sizeDelta = new Vector2(0, 200);
		image.texture = new RenderTexture(200, 200, 24);
		MiniMap miniMap = Make.Add<MiniMap>(image.gameObject);
		miniMap.centerPivot = center;
		miniMap.singlePlayerPivot = single;
		miniMap.miniCam = Make.Add<Camera>(Make.Root("MiniMap Camera"));
		miniMap.miniCam.targetTexture = (RenderTexture)image.texture;
		miniMap.miniCam.enabled = false;

		// Photo mode: its camera prefab (off until opened) with the mouse look, and the hack canvas.
		controller.photoModeCameraPrefab = CameraPrefab(prefabs, "Photo Mode Camera");
		controller.photoModeCameraPrefab.GetComponent<Camera>().enabled = false;
		Make.Add<MouseLook>(controller.photoModeCameraPrefab);
		PhotoModeCamera photo = Make.Add<PhotoModeCamera>(Make.Root("PhotoModeCamera"));
		photo.hackCanvas = Make.CanvasOn(Make.UiChild(photo.gameObject, "Hack Canvas"));
		// Keys 1 to 0 pick steps 1 to 10; the first step is a fifth of the speed, the default 5 the
		// speed itself, 10 twice it.
		photo.multiplyStepCurve = AnimationCurve.Linear(1, 0.2f, 10, 2);
		photo.takePhoto = Make.Term("Take Photo");
		photo.resetCamera = Make.Term("Reset Camera");
		photo.nextTarget = Make.Term("Next Target");
	}

	/// <summary>
	/// The game camera: tracking is the camera type the table's camera row selects. It sits over the
	/// cars, behind them on the rail, and looks down at them, so the afterdeath aim ray from the
	/// screen meets the ground.
	/// </summary>
	public static void Tracking()
	{
		GameObject camera = Make.Root("Tracking Camera");
		TrackingCamera tracking = Make.Add<TrackingCamera>(camera);
		tracking.tracker = Make.Add<RailFollowingCamera>(camera);
		tracking.tracker.height = 30;
		tracking.tracker.followOffsetT = 3;
	}

	/// <summary>
	/// A level's fixed cameras around its centre (the level's origin): Fixed straight above it,
	/// FixedAngled above and behind it, looking at it.
	/// </summary>
	public static void Fixed(GameObject level)
	{
		FixedCamera top = Make.Add<FixedCamera>(Make.Child(level, "Fixed Camera"));
		top.centerPoint = level.transform;
		top.transform.position = new Vector3(0, 300, 0);
		top.transform.rotation = Quaternion.Euler(90, 0, 0);

		FixedCamera angled = Make.Add<FixedAngledCamera>(Make.Child(level, "Fixed Angled Camera"));
		angled.fixedType = FixedCamera.FixedType.Angled;
		angled.centerPoint = level.transform;
		angled.transform.position = new Vector3(0, 200, -250);
		angled.transform.LookAt(level.transform);
	}

	/// <summary>
	/// A car's split-screen camera, following the car along the rail, with its two HUD canvases, and
	/// the minimap marker that follows the car.
	/// </summary>
	public static void Car(GameObject car, PlayerObj player)
	{
		GameObject g = Make.Child(car, "Split Screen Camera");
		SplitScreenCamera camera = Make.Add<SplitScreenCamera>(g);
		camera.railcam = Make.Add<RailFollowingCamera>(g);
		// Above and behind the car, as the offset curve's far end; rail points lie about 1 apart.
		camera.railcam.height = 6;
		camera.railcam.followOffsetT = 12;
		camera.offsetCurve = Curve(g, "OffsetCurve", new Vector3(0, 2, -6), new Vector3(0, 6, -12));
		camera.targetCurve = Curve(g, "TargetCurve", new Vector3(0, 1, 0), new Vector3(0, 1, 0));
		camera.leftCanvas = Make.CanvasOn(Make.UiChild(g, "Left Canvas"));
		camera.rightCanvas = Make.CanvasOn(Make.UiChild(g, "Right Canvas"));
		Make.UiChild(camera.leftCanvas.gameObject, "Viewport");
		Make.UiChild(camera.rightCanvas.gameObject, "Viewport");
		player.splitScreenCamera = camera;

		Make.Add<MiniMapIndicator>(player.miniMapIndicator.gameObject);
	}

	/// <summary>A straight one-segment curve from a to b.</summary>
	static BezierSpline Curve(GameObject parent, string name, Vector3 a, Vector3 b)
	{
		BezierSpline curve = Make.Part<BezierSpline>(parent, name);
		curve.points = new Vector3[] { a, Vector3.Lerp(a, b, 1 / 3f), Vector3.Lerp(a, b, 2 / 3f), b };
		return curve;
	}

	public static GameObject CameraPrefab(GameObject prefabs, string name)
	{
		GameObject camera = Make.Child(prefabs, name);
		Make.Add<Camera>(camera);
		return camera;
	}
}
