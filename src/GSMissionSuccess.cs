/*
 * Runs a three-card reward draw after a won mission. OnEnable caches the host object before Start
 * runs, so Init can search it. Init wires the confirm button and the cards, records mileage for
 * the daily mission, and shows the first-reward panel only the first time the selected stage
 * reaches here. Start then plays the success music. The player flips one card for free or pays 10
 * diamonds to reveal and take all three; m_rewarded allows one claim, after which the confirm
 * button opens the main menu.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("UI/GS MissionSuccess")]
public class GSMissionSuccess : MonoBehaviour
{
	private GameObject mGameObject;
    GameObject labelGetAll;
    GameObject objSure;
    GameObject LabelGet;
    private GameObject Firstreward;
    System.Collections.Generic.List<GameObject> cards = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Gray tint for unpicked cards: 0.47058824 is 120/255 on each channel.
    /// </summary>
    Color Color = new Color(0.47058824f, 0.47058824f, 0.47058824f);
	private bool m_rewarded = false;

	void OnEnable()
	{		
		mGameObject = gameObject;
	}

	void Awake ()
	{
       

	}

    // Use this for initialization
    void Start()
    {
        Init();
        ShootManager.instance.SetMusicAndVoice(ShootManager.instance.successMusic);
    }

    // Initializations
    void Init()
    {
        GameObject MainBtn = GenericHelper.FindChildByName(mGameObject, "ButtonConfirm", true);
        UIEventListener.Get(MainBtn).onClick = delegate (GameObject go)
        {
            MainBtnCallback();
        };
        
        labelGetAll = GenericHelper.FindChildByName(MainBtn, "LabelAllgift", true);
        objSure = GenericHelper.FindChildByName(MainBtn, "LabelRestart", true);
        Firstreward = GenericHelper.FindChildByName(mGameObject, "SpriteFirstReward", true);
        LabelGet = GenericHelper.FindChildByName(gameObject, "LabelGetRd", true);
        LabelGet.SetActive(true);
        GameRuntimeData.SetDailyMission("MilageInFinite", (int)GameScore.Mileage);
        int stageId = GameDataMng.UserInfo.StageIdSelected;

        // The flag is set on first arrival, so a later visit hides the panel. Here the panel is
        // only shown; no items are granted.
        if (!UserInfoUtil.IsStageFirstRewarded(stageId))
        {
            UserInfoUtil.SetStageFirstReward(stageId);
            Firstreward.SetActive(true);
        }
        else
        {
            Firstreward.SetActive(false);
        }

        //随机数
        GameObject giftItem1 = GenericHelper.FindChildByName(gameObject, "GiftGroup1", true);
        GameObject giftItem2 = GenericHelper.FindChildByName(gameObject, "GiftGroup2", true);
        GameObject giftItem3 = GenericHelper.FindChildByName(gameObject, "GiftGroup3", true);
        cards.Add(giftItem1);
        cards.Add(giftItem2);
        cards.Add(giftItem3);
        SetState(giftItem1);
        SetState(giftItem2);
        SetState(giftItem3);
    }

    private void SetState(GameObject parent)
    {
        GameObject btn = GenericHelper.FindChildByName(parent, "Button", true);

        UIEventListener.Get(btn).onClick = delegate (GameObject go)
        {
            RewardOneCallback(parent);
        };
    }

    /// <summary>
    /// Only the clicked card is drawn with config 1001 and added to the reward; the others are
    /// drawn with 1003 for display and tinted gray. A repeat click after any claim returns at once.
    /// </summary>
    public void RewardOneCallback(GameObject obj)
    {
        if (m_rewarded)
            return;

        m_rewarded = true;
        BagReward result = new BagReward();

        foreach (var card in cards)
        {
            GameObject icon = GenericHelper.FindChildByName(card, "image", true);
            GameObject number = GenericHelper.FindChildByName(card, "number", true);
            GameObject cardBg = GenericHelper.FindChildByName(card, "card1", true);

            if (card == obj)
            {
                result.AddReward(GetReward(card, 1001));
            }
            else
            {
                GetReward(card, 1003);
                cardBg.GetComponent<UITexture>().color = Color;
                icon.GetComponent<UISprite>().color = Color;
                number.GetComponent<UILabel>().color = Color;
            }
        }
        GetReward(1, result, obj);
    }

    /// <summary>
    /// Utility.Draw returns the amount and fills itemId. A known item updates the card's image and
    /// number and comes back as a one-item BagReward; an unknown one leaves the card unchanged and
    /// yields null.
    /// </summary>
    private BagReward GetReward(GameObject parent, int config)
    {
        GameObject icon = GenericHelper.FindChildByName(parent, "image", true);
        GameObject number = GenericHelper.FindChildByName(parent, "number", true);

        int itemId = 0;
        int val = Utility.Draw(config, ref itemId);

        ItemConfig cfg;
        if (GameDataMng.GameInfo.ItemConfig.TryGetValue(itemId, out cfg) && cfg != null)
        {
            icon.GetComponent<UISprite>().spriteName = cfg.Image;
            number.GetComponent<UILabel>().text = val.ToString();

            BagReward result = new BagReward();
            result.AddItem(itemId, val);
            return result;
        }

        return null;
    }

    /// <summary>
    /// Delays by time seconds when it is positive, then shows the card's effect child.
    /// </summary>
    private IEnumerator PlayAnimation(GameObject obj, float time)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }

        GameObject effect = GenericHelper.FindChildByName(obj, "effect", true);
        effect.SetActive(true);
    }

    /// <summary>
    /// A count of 3 animates all cards and lights every effect after one second. A count of 1
    /// animates all cards but lights only obj's effect, and other counts skip animation. Every path
    /// grants, saves and switches labels.
    /// </summary>
    private void GetReward(int cnt, BagReward reward, GameObject obj)
    {
        if (cnt == 3)
        {

            foreach (var card in cards)
            {

                Animation anim = card.GetComponent<Animation>();
                anim.Play();
                StartCoroutine(PlayAnimation(card, 1.0f));
            }
        }
        else if (cnt == 1)
        {
            foreach (var card in cards)
            {
                Animation anim = card.GetComponent<Animation>();
                anim.Play();


                if (card == obj)
                {
                    StartCoroutine(PlayAnimation(card, 1.0f));
                }
            }
        }

        UserInfoUtil.AddReward(reward);
        UserInfoUtil.Save(null);
        ChangeLabelState();
    }

    public void MainBtnCallback()
    {
        if (m_rewarded)
        {
            // After a claim, the confirm button opens the main menu with the Skate screen chosen.
            GameRuntimeData.chooseModel = (int)UIStateId.Skate;
            SceneManager.Share.GotoNextSceneViaPreLoading("MainMenu");

        }
        else
        {
            BagReward result = new BagReward();
            // Buying all three costs 10 diamonds. The reward is saved inside GetReward before
            // UseDiamond runs, so the later Save stores the deduction. Below 10, a message opens
            // under Sprite2 and no card changes.
            if (GameDataMng.UserInfo.Diamond >= 10)
            {
                foreach (var card in cards)
                {
                    result.AddReward(GetReward(card, 1003));
                }

                GetReward(3, result, null);
                m_rewarded = true;
                UserInfoUtil.UseDiamond(10);
                UserInfoUtil.Save(null);

            }
            else
            {
                GameObject dialogParent = GenericHelper.FindChildByName(gameObject, "Sprite2", true);
                UIMessageBox.Create(dialogParent, new MessageBoxData { body = "钻石不足", Single = true }, null);
            }
        }
    }

    /// <summary>
    /// Once a reward is granted, swaps the confirm button's take-all label for the restart label
    /// and hides the get-reward prompt.
    /// </summary>
    private void ChangeLabelState()
    {
        objSure.SetActive(true);
        labelGetAll.SetActive(false);
        LabelGet.SetActive(false);
    }
}
