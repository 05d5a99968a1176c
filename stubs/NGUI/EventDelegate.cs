// Stand-in for NGUI 3's EventDelegate: a callback kept in a List<EventDelegate> (UIButton.onClick,
// UIInput.onChange, UIPopupList.onChange, UITweener.onFinished) and run by Execute.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCachedCallback;

    public EventDelegate(Callback call) { mCachedCallback = call; }

    public override bool Equals(object obj)
    {
        if (obj is Callback callback) return callback.Equals(mCachedCallback);
        if (obj is EventDelegate del) return Equals(del.mCachedCallback);
        return obj == null && mCachedCallback == null;
    }

    public override int GetHashCode() { return mCachedCallback == null ? 0 : mCachedCallback.GetHashCode(); }

    /// <summary>Runs the callback; false when there is none.</summary>
    public bool Execute()
    {
        if (mCachedCallback == null) return false;
        mCachedCallback();
        return true;
    }

    /// <summary>Runs every delegate of the list in order (a callback may change the list). As in a
    /// built player, an exception is logged and the next delegate still runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    /// <summary>Clears the list and adds the callback.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    /// <summary>Adds the callback unless the list holds it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return null;
        }
        foreach (EventDelegate del in list)
            if (del != null && del.Equals(callback)) return del;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }
}
