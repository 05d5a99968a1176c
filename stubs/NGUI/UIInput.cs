// Stand-in for NGUI 3's text input and drop-down: UIInput (value, characterLimit, onChange, the label
// showing the value) and UIPopupList (items, value, onChange, Show/Close with a clickable list of items).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    /// <summary>The label that shows the value (its own text shows while the value is empty).</summary>
    public UILabel label;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>The most characters the value holds; 0 is no limit.</summary>
    public int characterLimit;

    [SerializeField] protected string mValue = "";

    string mDefaultText;
    bool mDoInit = true;

    /// <summary>Setting a different value, cut to characterLimit, updates the label and runs onChange. Null is kept as "".</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            if (mDoInit) Init();
            if (value == null) value = "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    void Init()
    {
        mDoInit = false;
        if (label != null) mDefaultText = label.text;
    }

    void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    GameObject mChild;
    bool mExecuting = false;

    /// <summary>Setting it (an item chosen, or the first item at Start) runs onChange.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            if (mSelectedItem == null) return;
            if (!mExecuting)
            {
                mExecuting = true;
                UIPopupList old = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = old;
                mExecuting = false;
            }
        }
    }

    public void Clear()
    {
        items.Clear();
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }

    /// <summary>As NGUI does, the first item is chosen at start when none is.</summary>
    void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem))
        {
            if (items.Count > 0) value = items[0];
        }
        else
        {
            string s = mSelectedItem;
            mSelectedItem = null;
            value = s;
        }
    }

    void OnClick()
    {
        Show();
    }

    /// <summary>Opens the list: a "Drop-down List" object under the panel with one label an item,
    /// named by its index; clicking one chooses it and closes the list.</summary>
    public void Show()
    {
        if (!enabled || !gameObject.activeInHierarchy || mChild != null || items.Count == 0) return;
        UIPanel panel = GetComponentInParent<UIPanel>();
        mChild = new GameObject("Drop-down List");
        mChild.layer = gameObject.layer;
        mChild.transform.parent = panel != null ? panel.transform : transform;
        for (int i = 0; i < items.Count; ++i)
        {
            string item = items[i];
            GameObject go = new GameObject(i.ToString());
            go.layer = gameObject.layer;
            go.transform.parent = mChild.transform;
            go.AddComponent<UILabel>().text = item;
            go.AddComponent<BoxCollider>();
            UIEventListener.Get(go).onClick = delegate(GameObject clicked)
            {
                value = item;
                Close();
            };
        }
    }

    public void Close()
    {
        if (mChild == null) return;
        Destroy(mChild);
        mChild = null;
    }
}
