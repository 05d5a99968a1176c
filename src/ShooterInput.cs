using System;
using UnityEngine;

/// <summary>
/// Swipe input of the run, read from the mouse (a touch on the device): a drag of kSwipeDistance
/// pixels is a swipe in its main direction, one swipe a drag. Swipes reach OnSwipe only while
/// AcceptInput is on.
/// </summary>
public class ShooterInput : MonoBehaviour
{
    private const float kSwipeDistance = 50f;

    static ShooterInput instance;

    /// <summary>
    /// Made on first use, on an object of its own; a new scene makes a new one.
    /// </summary>
    public static ShooterInput Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("ShooterInput").AddComponent<ShooterInput>();
            }
            return instance;
        }
    }

    public bool AcceptInput { get; set; }

    public event Action<SwipeDir> OnSwipe;

    private Vector3 d_dragStart;
    private bool d_dragging;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            d_dragStart = Input.mousePosition;
            d_dragging = true;
        }

        if (d_dragging && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            Vector3 drag = Input.mousePosition - d_dragStart;
            if (drag.magnitude >= kSwipeDistance)
            {
                d_dragging = false;
                Swipe(GetSwipeDir(drag));
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            d_dragging = false;
        }
    }

    static SwipeDir GetSwipeDir(Vector3 drag)
    {
        if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
        {
            return drag.x > 0f ? SwipeDir.Right : SwipeDir.Left;
        }
        return drag.y > 0f ? SwipeDir.Up : SwipeDir.Down;
    }

    void Swipe(SwipeDir dir)
    {
        if (AcceptInput && OnSwipe != null)
        {
            OnSwipe(dir);
        }
    }
}
