/*
 * Spawns a random junk prefab 10 units above the hit point, randomly rotated.
 */
using UnityEngine;

public class AfterdeathSkyjunk : IAfterdeathAbility {
	public GameObject[] junkPrefabs;

	public override void PerformAbility(Vector3 position) {
		// Random.Range with int arguments excludes the maximum, so every drawn index is in range.
		GameObject prefab = junkPrefabs[Random.Range(0, junkPrefabs.Length)];
		GameObject instance = Instantiate(prefab, position + (Vector3.up * 10f), Quaternion.identity);
		instance.transform.rotation = Random.rotationUniform;

		if(instance == null) {
			Debug.LogError("Failed to instantiate the effect!");
			return;
		}
	}
}
