/*
 * Disables a button for m_cd seconds after DidClicked and shows the countdown as a number and as a
 * shrinking sprite fill. Update ticks the timer down only while d_cooldown is set, and when it
 * goes below zero it hides the indicators and re-enables the button.
 */
using UnityEngine;

/// <summary>
/// 点击后开始计时
/// 使用步骤:
/// 1. UIEventListener.Get(button).onClick += DidClicked;
/// 2. this.DidClicked()
/// </summary>
[AddComponentMenu("UI/Cooldown Button")]
public class UICooldownButton : MonoBehaviour
{
    /// <summary>
    /// this.Get<UIButton>();
    /// </summary>
    public UIButton m_button;
    /// <summary>
    /// this.Get<UISprite>();  需要能显示的sprite
    /// </summary>
    public UISprite m_cdSprite;
    /// <summary>
    /// the component should not be null.
    /// </summary>
    public UILabel m_cdLabel;
    /// <summary>
    /// cooldown 时间设置
    /// </summary>
    public float m_cd = 60;

    /// <summary>
    /// True from DidClicked until the timer drops below zero. Update does nothing while it is
    /// false.
    /// </summary>
    bool d_cooldown;
    float d_cdTimer;

    /// <summary>
    /// Write-only: replaces the onClick listener on this component's own GameObject.
    /// </summary>
    public UIEventListener.VoidDelegate onClick
    {
        set
        {
            UIEventListener.Get(this.gameObject).onClick = value;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (d_cooldown)
        {
            d_cdTimer -= Time.deltaTime;
            // The integer cast truncates, so 59.7 seconds shows "59". It never shows below 0.
            m_cdLabel.text = string.Empty + Mathf.Max(0, (int)d_cdTimer);
            //*0-1
            m_cdSprite.fillAmount = Mathf.Max(0f, d_cdTimer/ m_cd);
            // Ends once the timer goes below zero, a frame after it reaches 0, and restores the
            // button.
            if (d_cdTimer < 0)
            {
                m_cdSprite.enabled = false;
                m_cdLabel.enabled = false;
                m_button.isEnabled = true;
                d_cooldown = false;
            }
        }
    }

    /// <summary>
    /// Restarts the full cooldown even if one is already running, because d_cdTimer is reset to
    /// m_cd.
    /// </summary>
    public void DidClicked()
    {
        m_button.isEnabled = false;
        d_cdTimer = m_cd;
        m_cdSprite.enabled = true;
        m_cdLabel.enabled = true;
        m_cdSprite.fillAmount = 1;
        m_cdLabel.text = string.Empty + (int)d_cdTimer;
        d_cooldown = true;
    }
}
