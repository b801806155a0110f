/*
 * Spawns a copy of boxTemplate a little over once per second at a random x between -5 and 5 and
 * height 7, and destroys it ten seconds later.
 */
using UnityEngine;

public class BoxSpawner : MonoBehaviour
{

    public GameObject boxTemplate;
    private float elapsed = 0f;

    void Start()
    {
        elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > 1f)
        {
            elapsed = 0f;

            GameObject newBox = (GameObject)Instantiate(boxTemplate);

            Vector2 pos = new Vector2(Random.Range(-5.0f, 5.0f), 7);
            newBox.transform.position = pos;
            Destroy(newBox, 10f);
        }
    }
}
