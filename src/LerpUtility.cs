/*
 * Curve-shaped interpolation: the percentage is first mapped through the AnimationCurve, then used
 * as the Lerp factor, which Lerp clamps to 0–1.
 */
using UnityEngine;


public static class LerpUtility {

    public static float Clerp(float f1, float f2, AnimationCurve curve, float percentage) {
        return Mathf.Lerp(f1, f2, curve.Evaluate(percentage));
    }

    public static Vector3 Clerp(Vector3 v1, Vector3 v2, AnimationCurve curve, float percentage) {
        return Vector3.Lerp(v1, v2, curve.Evaluate(percentage));
    }
}
