/*
 * Scales an object from a start scale to a target scale over a set duration along a curve, then
 * destroys the object or only this component. Play records the start time and both scales, and
 * Update advances the scale each frame until it is done.
 */
using UnityEngine;

public class ShrinkDestroy : MonoBehaviour
{
  [SerializeField][Readonly]
  Vector3 _startScale;
  [Tooltip("Should we start the shrink on awake")]
  public bool playOnAwake = true;
  [Tooltip("Should we destroy the gameobject when finished? If false, only this component will be destroyed")]
  public bool destroyGameObject = true;
  [Tooltip("Should the shinker only use the curve from the globals?")]
  public bool useGlobalsCurve = true;
  [Tooltip("How long will it take for the shrink to be complete")]
  public float duration = 1f;
  [Tooltip("Target scale to shrink into")]
  public Vector3 targetScale = Vector3.zero;

  [Readonly][SerializeField]
  float _startTime = -1f;
  [Tooltip("Curve for the shrink")]
  public AnimationCurve shrinkCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

  #region Unity
  void Awake()
  {
    if(useGlobalsCurve)
    {
      shrinkCurve = GlobalsSingleton.instance.shrinkPopCurve;
    }

    if(playOnAwake && _startTime < 0)
    {
      Play();
    }
  }

  void Update()
  {
    if(_startTime < 0)
    {
      return;
    }

    float current = (Time.time - _startTime) / duration;
    float lerpValue = shrinkCurve.Evaluate(Mathf.Clamp(current, 0, 1));

    // LerpUnclamped lets curve values outside 0 to 1 overshoot the target.
    transform.localScale = Vector3.LerpUnclamped(_startScale, targetScale, lerpValue);

    if(current >= 1)
    {
      // Snaps to the exact target in case the curve does not end at 1.
      transform.localScale = targetScale;
      Destroy(destroyGameObject ? gameObject : this);
    }
  }
  #endregion

  public void Play()
  {
    Play(transform.localScale, targetScale);
  }

  public void Play(Vector3 startScale, Vector3 targetScale)
  {
    _startTime = Time.time;
    _startScale = startScale;
    this.targetScale = targetScale;
  }
}
