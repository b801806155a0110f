/*
 * Caches the mesh collider on its own object at start. Its round-start handler only calls the base
 * handler.
 */
using UnityEngine;

public class WallTag : IListenToMainGameEvents
{
    [HideInInspector]
    public MeshCollider collider;

    void Start()
    {
        collider = GetComponent<MeshCollider>();
    }

    public override void OnRoundStart()
    {
        base.OnRoundStart();
    }
}
