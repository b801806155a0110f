using UnityEngine;

public class LookAt : MonoBehaviour {

	Transform cam;

	// Use this for initialization
	void Start () {
		// This needs a camera tagged MainCamera at Start. Later camera changes are not picked up.
		cam = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt (cam);
	}
}
