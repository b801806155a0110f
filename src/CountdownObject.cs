using System.Collections;
using UnityEngine;

/// <summary>
/// One step of the round countdown ("3", "2", "1", "GO"). Animate shows it and pops its scale
/// along scaleCurve; Hide switches it off.
/// </summary>
public class CountdownObject : MonoBehaviour
{
	[Tooltip("Scale multiplier over the animation, time 0 to 1.")]
	public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 1.5f), new Keyframe(1f, 1f));
	[Tooltip("Length of the animation in seconds.")]
	public float duration = 0.5f;

	Vector3 _baseScale;
	bool _hasBaseScale;

	public void Animate()
	{
		if (!_hasBaseScale)
		{
			_baseScale = transform.localScale;
			_hasBaseScale = true;
		}

		gameObject.SetActive(true);
		StopAllCoroutines();
		// Under an inactive parent no coroutine can run, so it just keeps its resting scale.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(Play());
		}
	}

	public void Hide()
	{
		StopAllCoroutines();
		if (_hasBaseScale)
		{
			transform.localScale = _baseScale;
		}
		gameObject.SetActive(false);
	}

	IEnumerator Play()
	{
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			transform.localScale = _baseScale * scaleCurve.Evaluate(t / duration);
			yield return null;
		}
		transform.localScale = _baseScale * scaleCurve.Evaluate(1f);
	}
}
