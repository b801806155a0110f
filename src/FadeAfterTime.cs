using System.Collections;
using UnityEngine;

public class FadeAfterTime : MonoBehaviour
{
    private SpriteRenderer renderer;
    public float lifeTime = 5f;

    private void Awake()
    {
        renderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void OnEnable()
    {
        base.StartCoroutine(WaitThenFade());
    }

    /// <summary>
    /// After lifeTime seconds the sprite flashes to white over 0.1 s, moves to layer 15, fades to
    /// transparent black over 1 s, then the object is destroyed.
    /// </summary>
    private IEnumerator WaitThenFade()
    {
        yield return new WaitForSeconds(lifeTime);
        // Checks after each wait stop the sequence if the object was deactivated. Re-enabling
        // starts it again from the beginning via OnEnable.
        if (base.gameObject == null || !base.gameObject.activeSelf)
        {
            yield break;
        }
        float time = Time.timeSinceLevelLoad;
        Color beforeColor = renderer.color;
        while (Time.timeSinceLevelLoad - time < 0.1f)
        {
            // Time.timeSinceLevelLoad follows timeScale. At 0.05 s in, the colour is halfway to
            // white.
            renderer.color = Color.Lerp(beforeColor, new Color(1f, 1f, 1f, 1f), (Time.timeSinceLevelLoad - time) / 0.1f);
            yield return new WaitForEndOfFrame();
            if (base.gameObject == null || !base.gameObject.activeSelf)
            {
                yield break;
            }
        }
        if (base.gameObject == null || !base.gameObject.activeSelf)
        {
            yield break;
        }
        base.gameObject.layer = 15;
        time = Time.timeSinceLevelLoad;
        beforeColor = renderer.color;
        while (Time.timeSinceLevelLoad - time < 1f)
        {
            renderer.color = Color.Lerp(beforeColor, new Color(0f, 0f, 0f, 0f), (Time.timeSinceLevelLoad - time) / 1f);
            yield return new WaitForEndOfFrame();
            if (base.gameObject == null || !base.gameObject.activeSelf)
            {
                yield break;
            }
        }
        if (base.gameObject == null || !base.gameObject.activeSelf)
        {
            yield break;
        }
        Destroy(base.gameObject);
        yield break;
    }
}
