/*
 * Fills an existing milestone panel with a condition text and reward icons for one milestone id
 * and lets the player claim it. Create adds this component to a new holder and finds "Panel -
 * MilesContent" under the parent's scene root, instead of instantiating a panel. Start reads the
 * MilestoneConfig, fills the labels and shows the acquire button only when the milestone can be
 * claimed. Cancel passes 0 and acquire passes 1 to the callback. Both destroy only the holder,
 * leaving the panel hidden.
 */
using System;
using UnityEngine;

public class UIMilestoneContent : MonoBehaviour
{
    /// <summary>
    /// Format string whose {0} receives the config's condition1.
    /// </summary>
    private const string conditionName = "累计奔跑{0}米";

    public GameObject mRoot;
    public int mMileageId;

    public Action<int> mCallback;

    public static UIMilestoneContent Create(GameObject parent, int mileageId, Action<int> callback)
    {
        GameObject callMeObject = new GameObject();
        callMeObject.name = "MilestoneMessageBox";
        UIMilestoneContent crtThis = callMeObject.AddComponent<UIMilestoneContent>();

        // The search starts at transform.root, so the panel may sit outside the parent's own
        // subtree.
        crtThis.mRoot = parent.transform.root.gameObject.FindChildByName("Panel - MilesContent", true);

        crtThis.mMileageId = mileageId;
        crtThis.mCallback = callback;

        return crtThis;
    }

    void Start()
    {
        GameObject RewardObject = mRoot.FindChildByName("Reward", true);
        GameObject ConditionObject = mRoot.FindChildByName("Condition", true);

        GameObject ButtonCancel = mRoot.FindChildByName("ButtonCancel", true);
        GameObject ButtonAcquire = mRoot.FindChildByName("ButtonAcquire", true);

        mRoot.SetActive(true);
        // Hidden by default and re-enabled below only when every claim rule passes.
        ButtonAcquire.SetActive(false);
        UIEventListener.Get(ButtonCancel).onClick = (go) =>
            {
                mRoot.SetActive(false);
                if (mCallback != null)
                {
                    mCallback(0);
                }
                DestroyMe();
            };

        UIEventListener.Get(ButtonAcquire).onClick = this.OnButtonAcquire;

        MilestoneConfig tConfig = GameRuntimeData.GetMilestoneConfig(mMileageId);
        if (tConfig!=null)
        {
            GameObject content = ConditionObject.FindChildByName("Content", true);
            if (content!=null)
            {
                content.GetComponent<UILabel>().text = string.Format(conditionName, tConfig.condition1);
            }

            // Reward slots are named Item1, Item2 and so on, so index i maps to child Item{i+1},
            // and slots without a matching child are skipped. Each rewardType entry is a key into
            // ItemConfig and is paired with rewardNumber at the same index.
            for (int i = 0;i<tConfig.rewardType.Count;i++)
            {
                if (RewardObject!=null)
                {
                    GameObject item = RewardObject.FindChildByName(String.Format("Item{0}",i+1), true);
                    if (item!=null)
                    {
                        GameObject rewardIcon = item.FindChildByName("reward", true);
                        ItemConfig tItem = GameDataMng.GameInfo.ItemConfig[tConfig.rewardType[i]];

                        rewardIcon.GetComponent<UISprite>().spriteName = tItem.Image;

                        GameObject number = item.FindChildByName("number", true);
                        number.GetComponent<UILabel>().text = string.Format("{0}", tConfig.rewardNumber[i]);
                    }
                }
            }

            // Claimable when mileage has reached condition1, this id is not yet in MileageList,
            // and either it is id 0 or id-1 is already claimed. For example, id 3 needs id 2
            // claimed first, so milestones are claimed in order.
            if (GameDataMng.UserInfo.Mileages >= tConfig.condition1)
            {
                if (!GameDataMng.UserInfo.MileageList.ContainsKey(tConfig.id))
                {
                    if (tConfig.id == 0 || GameDataMng.UserInfo.MileageList.ContainsKey(tConfig.id - 1))
                    {
                        ButtonAcquire.SetActive(true);
                    }
                }
            }
        }
    }

    //领取奖励
    public void OnButtonAcquire(GameObject go)
    {
        //特定里程碑领取判定
        GameDataMng.UserInfo.MileageList.Add(this.mMileageId,DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

        //加奖励的东西

        MilestoneConfig tConfig = GameRuntimeData.GetMilestoneConfig(mMileageId);

        // The loop is bounded by rewardNumber.Count, and rewardType is read at the same index, so
        // the two lists are consumed as pairs.
        for (int i = 0;i<tConfig.rewardNumber.Count;i++)
        {
            UserInfoUtil.AddItem(tConfig.rewardType[i],tConfig.rewardNumber[i]);
        }

        mRoot.SetActive(false);
        if (mCallback!=null)
        {
            mCallback(1);
        }

        // The claim record and the granted rewards are persisted by this single save.
        UserInfoUtil.Save();

        DestroyMe();
    }

    /// <summary>
    /// Destroys only the holder. The panel found by Create is hidden, not destroyed, so it can be
    /// reused.
    /// </summary>
    public void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
