// Stand-in for NGUI 3's scrolling: UIScrollView, UIDragScrollView, UICenterOnChild and UICenterOnClick.
// Nothing is dragged headless; UICenterOnChild keeps the child it was told to centre on and tells onCenter
// (at Start it centres on that child, or the first active one, as NGUI's Recenter does).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    /// <summary>Called when a drag of the view starts.</summary>
    public OnDragNotification onDragStarted;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void Start()
    {
        Recenter();
    }

    /// <summary>Centres on the nearest child: the one centred on last, else the first active one.</summary>
    public void Recenter()
    {
        Transform target = mCenteredObject != null ? mCenteredObject.transform : null;
        for (int i = 0; target == null && i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf) target = transform.GetChild(i);
        }
        if (target != null) CenterOn(target);
    }

    public void CenterOn(Transform target)
    {
        mCenteredObject = target != null ? target.gameObject : null;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}

/// <summary>A click centres the clicked child of the UICenterOnChild above it.</summary>
public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
        if (center != null && center.enabled) center.CenterOn(transform);
    }
}
