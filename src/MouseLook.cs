/*
 * Singleton that rotates its transform while the left mouse button is held, driven by the viewport
 * offset from where the press began. The vertical offset pitches around the local axis, and the
 * horizontal offset yaws around world up. isDragging turns true once the offset passes 0.1 and
 * clears two end-of-frame waits after release.
 */
using UnityEngine;
using System.Collections;

public class MouseLook : UnitySingleton<MouseLook> {

    public Vector3 dragStart;
    public bool isDragging = false;
    public Camera c;

    /// <summary>
    /// The child camera is found lazily on first use. If none exists it stays null, and Update does
    /// nothing.
    /// </summary>
    Camera cam {
        get {
            if (c == null) {
                c = GetComponentInChildren<Camera>();
            }
            return c;
        }
    }

    public float sensitivityX = 1f;
    public float sensitivityY = 1f;

    void Update() {
        if (cam == null) return;

        if (Input.GetMouseButtonDown(0)) {
            dragStart = cam.ScreenToViewportPoint(Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0)) {
            WaitAFrameAndSayWeArentDragging();
        }

        if (Input.GetMouseButton(0)) {
            // The offset is measured from the press point, not from the last frame, so holding the
            // mouse still away from that point keeps rotating every frame.
            Vector3 dragAmount = cam.ScreenToViewportPoint(Input.mousePosition);
            dragAmount -= dragStart;
            if (dragAmount.magnitude > 0.1f) {
                isDragging = true;
            }

            transform.Rotate(Vector3.left, dragAmount.y * sensitivityY, Space.Self);
            transform.Rotate(Vector3.up, dragAmount.x * sensitivityX, Space.World);
        }
    }

    void WaitAFrameAndSayWeArentDragging() {
        StartCoroutine(WaitAFrameAndSayWeArentDraggingCO());
    }
    IEnumerator WaitAFrameAndSayWeArentDraggingCO() {
        // wait twice, because sometimes the menu still doesn't recognise that you're still in the dragging loop
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        isDragging = false;
    }
}
