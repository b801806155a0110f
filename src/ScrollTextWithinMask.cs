/*
 * Scrolls a UI element sideways inside its parent when it is at least as wide as the parent. It
 * moves back and forth between its start and its overflowing end, pausing at each turn. Start
 * reads both widths, and Update moves localPosition each frame and restarts forward from 0
 * whenever the content width changes.
 */
using UnityEngine;

public class ScrollTextWithinMask : MonoBehaviour
{
    private RectTransform parent;

    private RectTransform content;

    public float parentWidth;

    public float ourWidth;

    private float scrollOffset;

    private float speed = 100f;

    private bool scrollingBack;

    private float waitTime = 1f;

    private float timeSinceTurn;

    private void Start()
    {
        parent = base.transform.parent.GetComponent<RectTransform>();
        // GetComponentInChildren checks this object first, so content is this object's own
        // RectTransform when it has one.
        content = GetComponentInChildren<RectTransform>();
        parentWidth = parent.rect.width;
        ourWidth = content.rect.width;
        // Starting backward at offset 0 adds a turn. After the first pause the offset drops below
        // 0, is clamped and flips forward, then pauses again, so motion begins after about two
        // waitTime periods.
        scrollingBack = true;
    }

    private void Update()
    {
        float width = content.rect.width;
        if (!Mathf.Approximately(ourWidth, width))
        {
            scrollOffset = 0f;
            timeSinceTurn = 0f;
            scrollingBack = false;
        }
        ourWidth = width;
        // Equal widths still enter this branch, with endX 0 and no visible motion. parentWidth is
        // read only in Start, so later resizes of the parent are not followed.
        if (!(ourWidth < parentWidth))
        {
            float endX = 0f;
            if (!scrollingBack)
            {
                // The target position is 0 going back and the overflow at the far end. Example:
                // 300 wide in a 200 mask scrolls to scrollOffset = 100.
                endX = ourWidth - parentWidth;
            }
            float step = speed * Time.deltaTime * ((!scrollingBack) ? 1 : (-1));
            if (timeSinceTurn < waitTime)
            {
                step = 0f;
            }
            else
            {
                scrollOffset += step;
                if (!scrollingBack)
                {
                    if (scrollOffset > endX)
                    {
                        scrollOffset = endX;
                        scrollingBack = true;
                        timeSinceTurn = 0f;
                    }
                }
                else if (scrollOffset < endX)
                {
                    scrollOffset = endX;
                    scrollingBack = false;
                    timeSinceTurn = 0f;
                }
            }
            timeSinceTurn += Time.deltaTime;
            // A positive scrollOffset moves the content left, which reveals its right-hand end.
            base.transform.localPosition = Vector2.left * scrollOffset;
        }
    }
}
