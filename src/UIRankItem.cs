/*
 * Fills one leaderboard row from an SRankItem: icon, name, rank and score, a medal for the top
 * three, and a flag sprite that marks places one to three or the player's own row. Start caches
 * the child widgets once, guarded by m_start, so Init can call it first without knowing whether
 * Unity already has. SetChooseCurrent toggles a selection highlight.
 */
using Sirius.Protocol;
using UnityEngine;

public class UIRankItem : MonoBehaviour
{
    public StateHomePage parent;
    private UISprite portrait;     //头像
    private UISprite medal;        //勋章
    private UILabel nickname;      //昵称
    private UILabel score;         //分数
    private UILabel rank;          //名次
    private GameObject flag;       //第几名

    private GameObject selectOne;  //选中物体
    /// <summary>
    /// Set on the first Start so the child lookups run only once per instance.
    /// </summary>
    private bool m_start;
    void Start()
    {

        if (m_start)
        {
            return;
        }
        m_start = true;

        //获得孙子物体
        var portraitObj = base.gameObject.FindChildByName("Medal", true);
        var nicknameObj = base.gameObject.FindChildByName("Name", true);
        var peopleNoObj = base.gameObject.FindChildByName("PeopleNo", true);
        flag = peopleNoObj.FindChildByName("Sprite", true);
        var scoreObj = base.gameObject.FindChildByName("Number", true);
        var medalObj = base.gameObject.FindChildByName("NumberPicture", true);
        selectOne = base.gameObject.FindChildByName("Numberselect", true);

        //初始化
        portrait = portraitObj.GetComponent<UISprite>();
        nickname = nicknameObj.GetComponent<UILabel>();
        rank = peopleNoObj.GetComponent<UILabel>();
        score = scoreObj.GetComponent<UILabel>();
        medal = medalObj.GetComponent<UISprite>();
        selectOne.SetActive(false);

        // Default flag for ordinary rows; Init may overwrite it.
        flag.GetComponent<UISprite>().spriteName = "Number3";
        flag.SetActive(true);
    }

    //加载数据 
    public void Init(SRankItem rankinfo)
    {
        Start();
        portrait.spriteName = rankinfo.IconName;
        nickname.text = rankinfo.DispName;
        rank.text = rankinfo.Rank + "";
        score.text = rankinfo.Score + "";
        // The own row gets Number2, but the rank checks below run afterwards and replace it for
        // ranks 1 to 3.
        if (rankinfo.Uid == GameDataMng.UserInfo.SUserId)
        {
            flag.GetComponent<UISprite>().spriteName = "Number2";
        }
        if (rankinfo.Rank == 1)
        {
            medal.spriteName = "GoldMedal";
            flag.GetComponent<UISprite>().spriteName = "Number1";
        }
        else if (rankinfo.Rank == 2)
        {
            flag.GetComponent<UISprite>().spriteName = "Number1";
            // Ranks 2 and 3 reuse the first-place flag, faded to alpha 155/255 and 90/255.
            flag.GetComponent<UISprite>().alpha = 155f / 255f;
            medal.spriteName = "SilverMedal";
        }
        else if (rankinfo.Rank == 3)
        {
            flag.GetComponent<UISprite>().spriteName = "Number1";
            flag.GetComponent<UISprite>().alpha = 90f / 255f;
            medal.spriteName = "BronzeMedal";
        }
        else
        {
            // An empty sprite name clears the medal for ranks beyond three.
            medal.spriteName = string.Empty;
        }

    }
    //设置是否选中
    public void SetChooseCurrent(bool enable)
    {
        selectOne.SetActive(enable);
    }
}
