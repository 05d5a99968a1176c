/*
 * Shows a 3-2-1 countdown of scaling sprites and then runs a callback. StartCountDown activates
 * the object and m_block and plays the three tween. Each tween's finished callback hides its digit
 * and starts the next, and the last one hides m_block and runs finish. OnEnter hides the panel so
 * it stays out of view until a countdown starts.
 */
using UnityEngine;

[AddComponentMenu("UI/GS Module Count Down")]
public class GSTimer : SceneState {

    public GameObject m_block;

    public UISprite m_label3;
    public TweenScale m_tween3;

    public UISprite m_label2;
    public TweenScale m_tween2;

    public UISprite m_label1;
    public TweenScale m_tween1;

    System.Action finish;

    public override void OnEnter()
    {
        base.OnEnter();
        panelGameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        m_tween3.SetOnFinished(OnTween3);
        m_tween2.SetOnFinished(OnTween2);
        m_tween1.SetOnFinished(OnTween1);
    }

    private void OnTween3()
    {
        m_block.SetActive(true);

        m_label3.enabled = false;
        m_tween3.enabled = false;

        m_label2.enabled = true;
        m_tween2.enabled = true;
        m_tween2.ResetToBeginning();
        m_tween2.PlayForward();
    }

    private void OnTween2()
    {
        m_label2.enabled = false;
        m_tween2.enabled = false;

        m_label1.enabled = true;
        m_tween1.enabled = true;
        m_tween1.ResetToBeginning();
        m_tween1.PlayForward();
    }

    private void OnTween1()
    {
        m_label1.enabled = false;
        m_tween1.enabled = false;

        m_block.SetActive(false);

        if (finish != null)
        {
            finish();
        }
    }

    /// <summary>
    /// Drops the callback as well, so nothing set before closing can run afterwards.
    /// </summary>
    public void CloseTimer()
    {
        gameObject.SetActive(false);
        finish = null;
    }

    public void StartCountDown(System.Action mfinish)
    {
        gameObject.SetActive(true);

        finish = mfinish;

        m_block.SetActive(true);

        m_label3.enabled = true;
        m_tween3.enabled = true;
        m_tween3.ResetToBeginning();
        m_tween3.PlayForward();
    }
}
