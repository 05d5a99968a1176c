using UnityEngine;

/// <summary>
/// Opening comic for a new profile: the pages under "Pages" are shown one at a time, and after the
/// last one finishComic is recorded and loading opens the menu.
/// </summary>
public class StateComicShow : SceneState
{
    private GameObject pages;
    private int curPage = 0;

    void Start()
    {
        pages = GenericHelper.FindChildByName(gameObject, "Pages", true);
        GameObject buttonNext = GenericHelper.FindChildByName(gameObject, "Button - Next", true);
        UIEventListener.Get(buttonNext).onClick = OnNext;

        ShowPage();
    }

    void ShowPage()
    {
        for (int i = 0; i < pages.transform.childCount; i++)
        {
            pages.transform.GetChild(i).gameObject.SetActive(i == curPage);
        }
    }

    void OnNext(GameObject go)
    {
        curPage++;
        if (curPage < pages.transform.childCount)
        {
            ShowPage();
            return;
        }

        GameDataMng.UserInfo.finishComic = true;
        UserInfoUtil.Save();
        UIStateManager.share.ToStateLoading();
    }
}
