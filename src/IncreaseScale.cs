using UnityEngine;

public class IncreaseScale : MonoBehaviour
{
    public float incr;
    private float scale;
    public float start = 1f;
    public float rate = 1f;

    private void Awake()
    {
        scale = start;
        // Applies the start scale at once, so the first frame is not drawn at the prefab's own
        // scale.
        this.Set();
    }

    private void Update()
    {
        scale += rate * Time.deltaTime;
        // incr is added once per frame, not per second, so how fast the growth speeds up depends
        // on frame rate.
        rate += incr;
        this.Set();
    }

    private void Set()
    {
        base.transform.localScale = Vector3.one * scale;
    }
}
