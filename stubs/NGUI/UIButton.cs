// Stand-in for NGUI 3's buttons and event listener: UIWidgetContainer, UIButtonColor, UIButton and
// UIEventListener. A click arrives as the OnClick message (sent by the host or the tests as NGUI's
// camera would); UIButton runs its onClick list, UIEventListener calls its onClick delegate.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>Colours the target widget by the button's state: its default colour when normal, the
/// disabled colour when disabled.</summary>
public class UIButtonColor : UIWidgetContainer
{
    protected enum State { Normal, Disabled }

    public GameObject tweenTarget;
    public Color disabledColor = Color.grey;

    protected Color mDefaultColor;
    protected State mState = State.Normal;
    protected UIWidget mWidget;
    protected bool mInitDone = false;

    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            SetState(mState);
        }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected void SetState(State state)
    {
        if (!mInitDone) OnInit();
        mState = state;
        if (mWidget != null) mWidget.color = state == State.Disabled ? disabledColor : mDefaultColor;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>As in NGUI: a button is enabled while it and its collider are; disabling it disables
    /// the collider (so NGUI's camera no longer hits it) and shows the disabled colour.</summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                SetState(value ? State.Normal : State.Disabled);
            }
            else enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

/// <summary>Forwards the messages NGUI's camera sends to an object (OnClick, OnKey) to delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public VoidDelegate onClick;
    public KeyCodeDelegate onKey;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnKey(KeyCode key)
    {
        if (onKey != null) onKey(gameObject, key);
    }

    /// <summary>The listener on the object, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
