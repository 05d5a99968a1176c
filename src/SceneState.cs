using UnityEngine;

/// <summary>
/// A state that owns child states, one a panel. AddChild makes a holder of the child's type on an
/// inactive child object (so the holder's own Awake and Start never run); entering the holder
/// instantiates its panel under mUIRoot and takes the state component on the panel as its current
/// state, and leaving it destroys the panel.
/// </summary>
public class SceneState : BaseState
{
    /// <summary>The UI anchor that panels are created under.</summary>
    public static GameObject mUIRoot;

    public SceneState mStateCurrent;
    public SceneState mStateLast;
    public SceneState mStateParent;
    public GameObject panelGameObject;

    private GameObject mPanelPrefab;

    public T AddChild<T>(GameObject panel) where T : SceneState
    {
        GameObject holder = new GameObject(panel != null ? panel.name : typeof(T).Name);
        holder.SetActive(false);
        holder.transform.parent = transform;

        T state = holder.AddComponent<T>();
        state.mPanelPrefab = panel;
        state.mStateParent = this;
        return state;
    }

    public void ChangeToState(SceneState state)
    {
        if (mStateCurrent != null)
        {
            mStateCurrent.OnLeave();
        }

        // Changing to the current state itself keeps the earlier last state, so a return still leaves it.
        if (state != mStateCurrent) mStateLast = mStateCurrent;
        mStateCurrent = state;

        if (state != null)
        {
            state.OnEnter();
        }
    }

    public void ToStateLast()
    {
        ChangeToState(mStateLast);
    }

    public void OnUpdate()
    {
        if (mStateCurrent != null)
        {
            mStateCurrent.OnUpdate();
        }
    }

    public override void OnEnter()
    {
        panelGameObject = Instantiate(mPanelPrefab) as GameObject;
        panelGameObject.transform.SetParent(mUIRoot.transform, false);

        SceneState state = panelGameObject.GetComponent(GetType()) as SceneState;
        if (state == null)
        {
            state = panelGameObject.AddComponent(GetType()) as SceneState;
        }

        state.mStateParent = mStateParent;
        mStateCurrent = state;
    }

    public override void OnLeave()
    {
        if (panelGameObject != null)
        {
            Destroy(panelGameObject);
        }

        panelGameObject = null;
        mStateCurrent = null;
    }
}
