// Stand-in for NGUI 3's UIProgressBar and UISlider: a value from 0 to 1 with its foreground and
// background widgets; nothing is drawn.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}
