/*
 * Lays child transforms out in a horizontal row, scrolls them by dragging and snaps to a whole
 * index. position is a fractional index: each frame Update moves it by the drag, eases it toward
 * targetIndex when not dragging, and Layout places child i at (i - position) * spacing. Initialize
 * must run after the children exist, since items is read only there.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    public float spacing = 2.5f;
    public float screenWidthPerItem = 0.3f;
    public float snapSpeed = 10f;

    private Transform[] items = new Transform[0];

    private float position;
    private int targetIndex;

    private bool dragging;
    private float lastMouseX;
    private float dragDistance;

    private const float MIN_SWIPE_PIXELS = 10f;

    public void Initialize()
    {
        var tr = transform;
        items = new Transform[tr.childCount];
        for (int i = 0; i < items.Length; i++)
            items[i] = tr.GetChild(i);

        targetIndex = ClampIndex(targetIndex);
        position = targetIndex;
        Layout();
    }

    public int GetSceneTargetIndex()
    {
        // During a real drag the rounded live position is reported, so callers see the nearest
        // item before release.
        return dragging && dragDistance >= MIN_SWIPE_PIXELS ? ClampIndex(Mathf.RoundToInt(position)) : targetIndex;
    }

    public void ScrollTo(int index, bool immediately)
    {
        targetIndex = ClampIndex(index);
        if (immediately)
        {
            position = targetIndex;
            Layout();
        }
    }

    public void Next()
    {
        ScrollTo(targetIndex + 1, false);
    }

    public void Previous()
    {
        ScrollTo(targetIndex - 1, false);
    }

    private int ClampIndex(int index)
    {
        return Mathf.Clamp(index, 0, Mathf.Max(0, items.Length - 1));
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;
            dragDistance = 0;
            lastMouseX = Input.mousePosition.x;
        }
        else if (dragging && Input.GetMouseButton(0))
        {
            float x = Input.mousePosition.x;
            dragDistance += Mathf.Abs(x - lastMouseX);
            // A drag across screenWidthPerItem of the screen moves one item: on a 1000-pixel
            // screen with 0.3, dragging 300 pixels right lowers position by 1.
            position -= (x - lastMouseX) / (Screen.width * screenWidthPerItem);
            position = Mathf.Clamp(position, 0, Mathf.Max(0, items.Length - 1));
            lastMouseX = x;
        }

        if (dragging && !Input.GetMouseButton(0))
        {
            dragging = false;
            // Movements under 10 pixels in total count as taps and keep the previous target.
            if (dragDistance >= MIN_SWIPE_PIXELS)
                targetIndex = ClampIndex(Mathf.RoundToInt(position));
        }

        if (!dragging)
            position = Mathf.Lerp(position, targetIndex, Mathf.Clamp01(Time.unscaledDeltaTime * snapSpeed));

        Layout();
    }

    private void Layout()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
                items[i].localPosition = new Vector3((i - position) * spacing, 0, 0);
        }
    }
}
