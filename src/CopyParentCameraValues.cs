/*
 * Keeps a child camera matched to its parent. It registers for main game events in Start. At each
 * round start it resolves any missing cameras, then copies field of view, clip planes and enabled
 * state, with depth one higher so it renders after the parent.
 */
using UnityEngine;

public class CopyParentCameraValues : IListenToMainGameEvents {
	public Camera localCamera;
	public Camera parentCamera;

	void Start() {
		GameController.instance.listeningToMainEvents.Add(this);
		if (parentCamera == null) {
			parentCamera = GetComponentInParent<Camera>();
		}
		if (localCamera == null) {
			localCamera = GetComponent<Camera>();
		}
	}

	public override void OnRoundStart() {
		if (parentCamera == null) {
			parentCamera = GetComponentInParent<Camera>();
		}
		if (localCamera == null) {
			localCamera = GetComponent<Camera>();
		}
		if (localCamera == null || parentCamera == null) {
			return;
		}
		//make the local camera have the same stats as the parent camera
		localCamera.fieldOfView = parentCamera.fieldOfView;
		localCamera.depth = parentCamera.depth + 1;
		localCamera.farClipPlane = parentCamera.farClipPlane;
		localCamera.nearClipPlane = parentCamera.nearClipPlane;
		localCamera.enabled = parentCamera.enabled;
	}
}
