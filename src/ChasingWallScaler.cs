/*
 * Each physics step, this finds the rail node nearest the wall and reads that node's chasing-wall
 * width multiplier. It scales the x axis of every listed piece and of the death particle shape by
 * that multiplier, keeping y and z from scale. It does nothing until a LevelManager exists with a
 * track rail.
 */
using UnityEngine;

public class ChasingWallScaler : MonoBehaviour
{
    public Transform[] scalables;
    public ParticleSystem deathParticleSystem;

    public Vector3 scale = Vector3.one;

    [Readonly]
    public float width = 1;
    

    void Start()
    {
        // The root stays at unit scale, so the width is carried only by the listed children and
        // the particle shape.
        transform.localScale = Vector3.one;
    }

    void FixedUpdate()
    {
        ScaleWall();
    }
    
    void ScaleWall()
    {
        if (!LevelManager.exists)
        {
            return;
        }

        if (!LevelManager.instance.trackRail)
        {
            return;
        }
            
        Rail rail = LevelManager.instance.trackRail;
        int nearestNode = rail.GetNearestStartingNodeIndex(transform.position);
        // For example, a multiplier of 2 with scale (3, 1, 1) gives every piece a scale of (6, 1,
        // 1).
        float scale = rail.chasingWallWidthMultipliers[nearestNode];

        width = scale;
        Vector3 newScale = new Vector3(width * this.scale.x, this.scale.y, this.scale.z);
        
        foreach (var scalable in scalables)
        {
            scalable.localScale = newScale;
        }
        
        // The shape module is a struct handle, and setting its scale through the local copy
        // updates the particle system.
        var shape = deathParticleSystem.shape;
        shape.scale = newScale;
    }
}
