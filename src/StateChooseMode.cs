using UnityEngine;

/// <summary>
/// Mode choice screen opened by the home page's campaign button.
/// </summary>
public class StateChooseMode : SceneState
{
    void Start()
    {
        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
