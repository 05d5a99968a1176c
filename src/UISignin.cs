/*
 * Handles the sign-in reward button, wired once in Start. Clicking it hides the daily sign-in and
 * wheel views and shows the result notice view.
 */
using UnityEngine;

public class UISignin : MonoBehaviour
{
    public GameObject buttonGet;
    public GameObject signinScene;     //每日签到
    public GameObject loadingScene;  //转盘
    public GameObject noticeScene; //领取转盘后结果

    void Start()
    {
        UIEventListener.Get(buttonGet).onClick = OnGetReward;
    }

    private void Update()
    {        

    }

    private void OnGetReward(GameObject go)
    {
        Debug.Log("button");
        signinScene.SetActive(false);
        loadingScene.SetActive(false);
        noticeScene.SetActive(true);
    }
}
