using UnityEngine;
using UnityEngine.UI;

public class AnimateMaterialUV : MonoBehaviour
{
    public Material material;
    public Vector2 speed;

    // Use this for initialization
    void Start()
    {
        // The offset is reset at start and at quit because a shared material asset keeps its
        // offset outside play mode.
        material.mainTextureOffset = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        material.mainTextureOffset += speed * Time.deltaTime;
    }

    void OnApplicationQuit()
    {
        material.mainTextureOffset = Vector2.zero;
    }
}
