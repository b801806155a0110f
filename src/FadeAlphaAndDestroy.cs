using UnityEngine;

public class FadeAlphaAndDestroy : MonoBehaviour
{
    private Renderer r;
    public float start = 1f;
    public float rate = -1f;

    private void Start()
    {
        // r.material gives this renderer its own material instance, so fading it leaves other
        // objects that share the material unchanged.
        r = GetComponent<Renderer>();
        Color color = r.material.color;
        color.a = start;
        r.material.color = color;
    }

    private void Update()
    {
        Color color = r.material.color;
        // Alpha drops by rate per second. With rate 1 and start 1, the object is gone after about
        // one second.
        color.a -= Mathf.Abs(rate) * Time.deltaTime;
        r.material.color = color;
        if (color.a <= 0f)
        {
            Destroy(base.gameObject);
        }
    }
}
