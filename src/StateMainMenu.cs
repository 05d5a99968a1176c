/*
 * Main menu scene state: it shows the root's "Main" background object and opens the home page on
 * start, and on leave it destroys the home page, hides that background and destroys the panel
 * object.
 */
using UnityEngine;

public class StateMainMenu : SceneState
{
    public GameObject panel_Homepage;
    private StateHomePage mStateHomePage;
    private GameObject MainBackground;
    private bool m_start = false;

    private void Start()
    {
        // MainBackground is assigned only in Init, so on the first Start this check sees null and
        // the background is shown by Init instead.
        if (MainBackground != null)
        {
            MainBackground.SetActive(true);
        }
        Init();
    }

    public override void OnLeave()
    {
        UIStateManager.share.DestroyHomePage();
        if (MainBackground != null)
        {
            MainBackground.SetActive(false);
        }
        Destroy(panelGameObject);
    }

    private void Init()
    {
        // m_start makes Init run once per instance.
        if(m_start)
        {
            return;
        }
        m_start = true;

        MainMenuManager.isLoading = false;
        MainBackground = GenericHelper.FindChildByName(transform.root.gameObject, "Main", true);
        if (MainBackground != null)
        {
            MainBackground.SetActive(true);
        }
        AddStates();
    }

    private void AddStates()
    {
        UIStateManager.share.ToStateHomePage();
    }

}
