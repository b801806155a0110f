/*
 * Shows the listed particle systems frozen at a chosen point of their cycle, also in the editor,
 * and stops them when disabled.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class PlaySystems : MonoBehaviour {

    public ParticleSystem[] particleSystems;

    [Range(0, 1)]
    public float simPoint = 0.5f;

	void OnEnable () {
        foreach(ParticleSystem s in particleSystems) {
            if (s != null) {
                // For example, a duration of 4 with simPoint 0.5 simulates 2 s.
                float time = s.main.duration * simPoint;
                s.Simulate(time, true, true);
            }
        }
	}

    void OnDisable() {
        foreach(ParticleSystem s in particleSystems) {
            if (s != null) {
                s.Stop();
            }
        }
    }
}
