/*
 * Splits the screen into a 2 by 2 grid of GridLayoutGroup cells, on start or every frame when
 * dynamic, also in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode()]
public class AutoSizeGrid : MonoBehaviour
{

    public GridLayoutGroup layout;

    public bool dynamic = false;

    private int rows = 2;
    private int columns = 2; 

    void Start()
    {
        SetCellSize();
    }

    void Update()
    {
        if (dynamic)
            SetCellSize();
    }

    void SetCellSize()
    {
        Vector2 resolution = new Vector2(Screen.width / columns, Screen.height / rows);
        layout.cellSize = resolution / transform.parent.localScale.x;
    }
}
