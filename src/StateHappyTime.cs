using UnityEngine;

/// <summary>
/// Happy time screen, open in the first week after registration: one page a day under "Panels",
/// and SwitchPanel(idx) shows page idx.
/// </summary>
public class StateHappyTime : SceneState
{
    private GameObject panels;
    private bool m_start = false;

    /// <summary>
    /// SwitchPanel calls Start by hand, because UIStateManager calls it right after entering, before
    /// Unity's own Start.
    /// </summary>
    void Start()
    {
        if (m_start)
        {
            return;
        }
        m_start = true;

        GameObject buttonReturn = GenericHelper.FindChildByName(gameObject, "Button - Return", true);
        UIEventListener.Get(buttonReturn).onClick = OnReturn;

        panels = GenericHelper.FindChildByName(gameObject, "Panels", true);
    }

    public void SwitchPanel(int idx)
    {
        Start();
        for (int i = 0; i < panels.transform.childCount; i++)
        {
            panels.transform.GetChild(i).gameObject.SetActive(i == idx);
        }
    }

    void OnReturn(GameObject go)
    {
        UIStateManager.share.ToStateLast();
    }
}
