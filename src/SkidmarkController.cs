/*
 * Puts a fresh skidmark trail instance under each wheel anchor while that anchor is on the ground,
 * and releases the trail into the world when the anchor leaves the ground. Update raycasts every
 * anchor each frame; new trails start only while active is true, but airborne anchors are detached
 * whether or not it is.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(VehicleController))]
public class SkidmarkController : MonoBehaviour
{
    public GameObject SkidmarkPrefab;

    private VehicleController _vehicle;

    /// <summary>
    /// Anchor is a struct, so its state changes only stick when called through the anchors array
    /// element, as Attach(int) and Detatch(int) do.
    /// </summary>
    [Serializable]
    public struct Anchor
    {
        public Transform anchor;

        Transform trail;

        bool _enabled;

        public bool enabled
        {
            get
            {
                return _enabled;
            }
        }

        internal void Attach(GameObject t)
        {
            trail = t.transform;
            trail.parent = anchor;
            trail.localPosition = Vector3.zero;
            trail.localScale = Vector3.one;
            _enabled = true;
        }

        internal void Detatch()
        {
            // The trail is unparented rather than destroyed, so the mark already drawn stays where
            // it was left.
            trail.parent = null;
            trail = null;
            _enabled = false;
        }

        public bool CheckGrounded(LayerMask mask, float distance, float tolerance = 0.05f)
        {
            // The ray starts tolerance above the anchor and runs distance + tolerance along the
            // anchor's down axis: with 0.25 and 0.05 it starts 0.05 up and reaches 0.25 below.
            return Physics.Raycast(anchor.position + anchor.up * tolerance, -anchor.up, distance + tolerance, mask);
        }
    }

    public Anchor[] anchors;

    public LayerMask groundMask;

    public bool active = false;

    // Use this for initialization
    void Start ()
    {
        _vehicle = GetComponent<VehicleController>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        for (int i = 0; i < anchors.Length; i++) {
            if (anchors[i].CheckGrounded(groundMask, 0.25f))
            {
                if (!anchors[i].enabled && active)
                {
                    Attach(i);
                }
            }
            else
            {
                if (anchors[i].enabled)
                {
                    Detatch(i);
                }
            }
        }
	}

    public void DetatchAll()
    {
        for (int i = 0; i < anchors.Length; i++)
        {
            Detatch(i);
        }
    }

    public void AttachAll()
    {
        for (int i = 0; i < anchors.Length; i++)
        {
            Attach(i);
        }
    }

    public bool Detatch(int index)
    {
        if (index >= anchors.Length || index < 0)
        {
            return false;
        }

        if (!anchors[index].enabled)
        {
            return false;
        }

        anchors[index].Detatch();
        return true;
    }

    public bool Attach(int index)
    {
        if (!active)
        {
            return false;
        }

        if (index >= anchors.Length || index < 0)
        {
            return false;
        }

        if (anchors[index].enabled)
        {
            return false;
        }

        anchors[index].Attach(Instantiate(SkidmarkPrefab));
        return true;
    }

}
