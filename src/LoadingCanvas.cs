/*
 * Shows a loading overlay while the scene loader is working. The canvas starts hidden, the
 * loader's loading event reveals it and resets the fill, and Update then copies the loader's
 * progress and message each frame until IsLoading turns false, which hides the canvas again. The
 * brick image pulses in scale along a sine wave while loading.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class LoadingCanvas : MonoBehaviour
{
	private Canvas _canvas;

	public Canvas statusBar;

	public Image brick;

	public Text message;

	public float scaleSpeed = 1f;

	public float scaleAmount = 200f;

	private float _scaleOffset;

	private void Awake()
	{
		_canvas = GetComponent<Canvas>();
		_canvas.enabled = false;
		// The brick's starting x scale is stored as a base that the pulse in Update is added on
		// top of.
		_scaleOffset = brick.rectTransform.localScale.x;
	}

	private void OnEnable()
	{
		UnitySingleton<SceneLoader>.instance.OnLevelLoading += OnLevelLoading;
	}

	private void OnDisable()
	{
		// Uses available rather than instance when unsubscribing, and skips the unsubscribe when
		// it is falsy.
		SceneLoader available = UnitySingleton<SceneLoader>.available;
		if ((bool)available)
		{
			available.OnLevelLoading -= OnLevelLoading;
		}
	}

	private void OnLevelLoading(string sceneName)
	{
		_canvas.enabled = true;
		brick.fillAmount = 0f;
		message.text = "Preparing Data...";
	}

	private void Update()
	{
		// The canvas being enabled doubles as the "loading is shown" flag, so nothing runs until
		// the loading event has fired.
		if (!_canvas.enabled)
		{
			return;
		}
		if (!UnitySingleton<SceneLoader>.instance.IsLoading)
		{
			_canvas.enabled = false;
			return;
		}
		// The scale runs from _scaleOffset up to 2 * scaleAmount + _scaleOffset. With the default
		// 200 and an offset of 1, sin = -1 gives 1, sin = 0 gives 201 and sin = 1 gives 401.
		brick.rectTransform.localScale = Vector2.one * (scaleAmount + Mathf.Sin(Time.time * scaleSpeed) * scaleAmount + _scaleOffset);
		brick.fillAmount = UnitySingleton<SceneLoader>.instance.LoadProgress;
		message.text = UnitySingleton<SceneLoader>.instance.LoadingMessage;
	}
}
