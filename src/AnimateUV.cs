using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Renderer))]
public class AnimateUV : MonoBehaviour
{

    Renderer renderer;
    public Vector2 speed;

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // renderer.material makes a per-object material instance, so other renderers are not
        // animated.
        renderer.material.mainTextureOffset += speed * Time.deltaTime;
    }
}
