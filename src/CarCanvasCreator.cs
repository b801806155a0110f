/*
 * Builds the car HUD layout: one mask per viewing player under the parent canvas, and under each
 * mask one CarCanvas for every car, 16 in all, each tagged with its car and viewer numbers.
 * Outside the menu, Update keeps each mask aligned with its viewer's camera viewport, so that
 * viewer's canvases are clipped to its split-screen region.
 */
using UnityEngine;

public class CarCanvasCreator : MonoBehaviour {
	const int MAX_PLAYERS = 4;

	public GameObject carCanvasPrefab;
	public GameObject maskerPrefab;

	RectTransform parentCanvas;
	RectTransform[] masks;

	void Start() {
		parentCanvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

		masks = new RectTransform[MAX_PLAYERS];

		for (int a = 0; a < masks.Length; a++) {
			masks[a] = CreateMask(a);
		}

		for (int a = 0; a < MAX_PLAYERS; a++) {
			for (int b = 0; b < MAX_PLAYERS; b++) {
				var canvasObject = GameObject.Instantiate(carCanvasPrefab, masks[b]);
				var canvas = canvasObject.GetComponent<CarCanvas>();
				canvasObject.name = "CarCanvas"+a+"_"+b;
				canvas.playerNumber = a;
				canvas.forSplitScreenPlayerNumber = b;
			}
		}
	}

	void Update() {
		if (GameController.instance.state != GameController.State.Menu) {
			for (int a = 0; a < masks.Length; a++) {
				MatchMaskViewPort(a);
			}
		}
	}

	RectTransform CreateMask(int playerNumber) {
		var masker = Instantiate(maskerPrefab, transform);
		masker.name = "Masker"+playerNumber;
		return masker.GetComponent<RectTransform>();
	}

	void MatchMaskViewPort(int playerNumber) {
		var camera = GameEventSingleton<CameraController>.instance.GetCurrentCamera(GameController.instance.playerObjs[playerNumber]);
		if (camera != null && camera.enabled && camera.camera != null && camera.camera.enabled) {
			var mask = masks[playerNumber];
			var width = parentCanvas.sizeDelta.x;
			var height = parentCanvas.sizeDelta.y;
			// Viewport fractions become inset offsets: on a 1920x1080 canvas, a camera rect
			// spanning x 0.5-1 and y 0-0.5 gives offsetMin (960, 0) and offsetMax (0, -540).
			mask.offsetMin = new Vector2(width * camera.camera.rect.xMin, height * camera.camera.rect.yMin);
			mask.offsetMax = new Vector2(-(width * (1 - camera.camera.rect.xMax)), -(height * (1 - camera.camera.rect.yMax)));
		}
	}
}
