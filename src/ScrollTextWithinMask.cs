using UnityEngine;

/// <summary>
/// Slides a child that is wider than its parent's mask from side to side, pausing at each end.
/// </summary>
public class ScrollTextWithinMask : MonoBehaviour
{
    private RectTransform parent;

    private RectTransform us;

    public float parentWidth;

    public float ourWidth;

    private float x;

    private float speed = 100f;

    private bool leftRight;

    private float waitTime = 1f;

    private float t;

    private void Start()
    {
        parent = base.transform.parent.GetComponent<RectTransform>();
        us = GetComponentInChildren<RectTransform>();
        // The parent width is read only once, here. A parent resized later is not noticed.
        parentWidth = parent.rect.width;
        ourWidth = us.rect.width;
        leftRight = true;
    }

    private void Update()
    {
        float width = us.rect.width;
        // When the content width changes, for example new text, the scroll restarts from the left
        // edge and first heads toward the far end.
        if (!Mathf.Approximately(ourWidth, width))
        {
            x = 0f;
            t = 0f;
            leftRight = false;
        }
        ourWidth = width;
        // Content that fits inside the parent is never moved.
        if (!(ourWidth < parentWidth))
        {
            float num = 0f;
            if (!leftRight)
            {
                // The target position is 0 going back and the overflow at the far end. Example:
                // 300 wide in a 200 mask scrolls to x = 100.
                num = ourWidth - parentWidth;
            }
            float num2 = speed * Time.deltaTime * ((!leftRight) ? 1 : (-1));
            // During the first waitTime seconds after each turn, the position is left where it is.
            if (t < waitTime)
            {
                num2 = 0f;
            }
            else
            {
                x += num2;
                if (!leftRight)
                {
                    if (x > num)
                    {
                        x = num;
                        leftRight = true;
                        t = 0f;
                    }
                }
                else if (x < num)
                {
                    x = num;
                    leftRight = false;
                    t = 0f;
                }
            }
            t += Time.deltaTime;
            // A positive x moves the content left, which reveals its right-hand end.
            base.transform.localPosition = Vector2.left * x;
        }
    }
}
