/*
 * Shows the player's HP as a bar and a current/max label. The shown value eases toward
 * GameScore.Hp each frame, and the text turns red through NGUI color markup when it falls below a
 * quarter of max.
 */
using UnityEngine;

[AddComponentMenu("UI/GS Module Hp Energy")]
public class GSModuleHpEnergy : MonoBehaviour
{
    public UILabel m_label;
    public UISlider m_slider;
    public TweenColor m_plusTween;

    float d_displayHP;
    float d_hpTimer = 0.0f;
    public float m_hpDamping = 2.0f;


    // Use this for initialization
    void Start ()
    {
        d_displayHP = GameScore.Hp;
        float mhp = GameScore.HpMax;

        m_slider.value = Mathf.Max(0, d_displayHP / mhp);
        if (d_displayHP < mhp * 0.25)
        {
            m_label.text = "[FF2211]" + (int)d_displayHP + "/" + mhp + "[-]";
        }
        else
        {
            m_label.text = ((int)d_displayHP) + "/" + mhp;
        }
    }
    
    void Update ()
    {
        float hp = (int)GameScore.Hp;

        float mhp = GameScore.HpMax;

        // Only integer parts are compared, so a shown 50.9 over a real 50 stops easing and
        // displays 50.
        if ((int)hp != (int)d_displayHP)
        {
            if (Mathf.Abs(d_displayHP - hp) < 0.5f)
            {
                d_displayHP = hp;
            }
            else
            {
                // The step is at least 10% of the gap per frame. With damping 2 at 60 fps, 2 ×
                // 0.0167 ≈ 0.033 is raised to 0.1, so a shown 100 falling toward 50 becomes 95 on
                // the next frame.
                d_displayHP = Mathf.Lerp(d_displayHP, hp, Mathf.Max(0.1f, m_hpDamping * Time.deltaTime));
            }

            m_slider.value = Mathf.Max(0, d_displayHP / mhp);

            if (d_displayHP < mhp * 0.25f)
            {
                m_label.text = "[FF2211]" + (int)d_displayHP + "/" + mhp + "[-]";
            }
            else
            {
                m_label.text = ((int)d_displayHP) + "/" + mhp;
            }
        }
    }
}
