/*
 * Runs the weapon shop list. Init finds panels under root, wires the return button, seeds the
 * current selection from the player's selected weapon, and calls InitShopList. InitShopList clones
 * Template_Item once per shop weapon and records each clone with its weapon ID in
 * weaponGameObject. OnButtonChoose uses that map to turn a click back into a weapon and pass it to
 * the upgrade panel, then InitShopCondition redraws the highlight from
 * GameRuntimeData.currentselectEquipment. fresh destroys the clones and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateWeapon : SceneState
{
    #region const value
    /// <summary>
    /// Child names looked up under root and under each list item.
    /// </summary>
    private const string buttonNameReturn = "Button - Return";
    private const string buttonNameFreeLottery = "Button - FreeLottery";
    private const string buttonNameBuy = "Button - Buy";
    private const string panelItemName = "PanelItemContent";
    private const string shopListName = "UIGrid";
    private const string shopListItemName = "Template_Item";
    #endregion

    public UIEquipmentItemUpgrade weaponUpgrade;
    private GameObject buttonReturn;

    private GameObject shopList;
    private GameObject shopListItem;

    /// <summary>
    /// Not assigned in this class; Init searches under it, so it has to be set before Start.
    /// </summary>
    public GameObject root;

    private GameObject panelItemContent;

    private List<WeaponData> weaponInshop = new List<WeaponData>();

    /// <summary>
    /// Keys are the cloned list items and values are their weapon IDs.
    /// </summary>
    private Dictionary<GameObject, int> weaponGameObject = new Dictionary<GameObject, int>();

    /// <summary>
    /// The action type read from user info, passed to isDiscount to decide the hot tag.
    /// </summary>
    private int actionType;

    //初始化界面
    private void Start()
    {
        UIStateManager.share.ShowCommon(true);
        actionType = GameDataMng.UserInfo.actionTypeNum;
        UIStateManager.share.SetMusicAndVoice();
        Init();
        IconInit();
    }
    public void fresh()
    {
        // Destroys the old clones before InitShopList clears the dictionary and builds new ones;
        // the check skips entries already destroyed.
        foreach (var v in weaponGameObject)
        {
            if (v.Key)
            {
                Destroy(v.Key);
            }
        }
        InitShopList();
    }
    private void IconInit()
    {
    }

    private void Update()
    {
    }
    #region 初始化新界面

    private void Init()
    {
        weaponUpgrade = GenericHelper.FindChildByName(root, "panel-WeaponUpgrade", true).GetComponent<UIEquipmentItemUpgrade>();

        //取得按钮
        buttonReturn = GenericHelper.FindChildByName(root, buttonNameReturn, true);

        panelItemContent = GenericHelper.FindChildByName(root, panelItemName, true);
        panelItemContent.SetActive(false);

        UIEventListener.Get(buttonReturn).onClick += OnReturnMain;

        // Must be set before InitShopList, which highlights the entry matching this ID.
        GameRuntimeData.currentselectEquipment = GameRuntimeData.GetPlayerWeaponSelected().id;

        InitShopList();
    }
    private void InitShopList()
    {
        shopList = GenericHelper.FindChildByName(root, shopListName, true);
        shopListItem = GenericHelper.FindChildByName(shopList, shopListItemName, true);
        weaponInshop = GameRuntimeData.GetWeaponsInShop();
        weaponGameObject.Clear();
        // With a null shop list no items are built, but the grid is still repositioned.
        if (weaponInshop != null)
        {
            for (int i = 0; i < weaponInshop.Count; i++)
            {
                GameObject target = NGUITools.AddChild(shopList, shopListItem);
                target.SetActive(true);

                GameObject buttonBuy = GenericHelper.FindChildByName(target, buttonNameBuy, true);
                GameObject spriteName = GenericHelper.FindChildByName(target, "Spritename", true);

                // The name sprite is the weapon's picture name with "name" appended; the icon uses
                // the picture name as is.
                spriteName.GetComponent<UISprite>().spriteName = weaponInshop[i].picture + "name";

                GameObject spriteIcon = GenericHelper.FindChildByName(target, "Icon", true);
                GameObject spriteColor = GenericHelper.FindChildByName(target, "Spriteselect", true);
                spriteColor.SetActive(false);
                GameObject spriteBg = GenericHelper.FindChildByName(target, "bg", true);
                spriteBg.SetActive(true);
                GameObject Spritehot = GenericHelper.FindChildByName(target, "Spritehot", true);

                Spritehot.SetActive(false);

                // Weapons the player does not own are created just for display, and only they can
                // show the hot tag, when isDiscount(actionType) is true.
                WeaponInfo weapon = UserInfoUtil.GetWeapon(weaponInshop[i].id);
                if (weapon == null)
                {
                    weapon = WeaponInfo.Create(weaponInshop[i].id);
                    Spritehot.SetActive(weapon.isDiscount(actionType));
                }

                // The selected weapon shows Spriteselect instead of bg.
                if (weaponInshop[i].id == GameRuntimeData.currentselectEquipment)
                {
                    GenericHelper.FindChildByName(target, "Spriteselect", true).SetActive(true);
                    GenericHelper.FindChildByName(target, "bg", true).SetActive(false);
                }

                spriteIcon.GetComponent<UISprite>().spriteName = weaponInshop[i].picture;

                weaponGameObject.Add(target, weaponInshop[i].id);

                // = replaces any earlier handler, and WeaponGuide is then added to run after
                // OnButtonChoose.
                UIEventListener.Get(target).onClick = OnButtonChoose;
                UIEventListener.Get(target).onClick += WeaponGuide;
                // Weapon ID 1's item is the target of the FirstSelectMP5 guide step.
                if (weapon.ID == 1)
                {
                    PlayerGuideMain.share.InitData(target.transform, new Transform[] { target.transform }, GuideManager.GuideType.FirstSelectMP5);
                }

            }
        }
        // Lets UIGrid lay out the new items.
        shopList.GetComponent<UIGrid>().repositionNow = true;
    }

    //判断列表条件
    private void InitShopCondition()
    {
        foreach (var item in weaponGameObject)
        {
            // Resets every item to unselected, then highlights only the one matching the current
            // selection.
            GenericHelper.FindChildByName(item.Key, "Spriteselect", true).SetActive(false);
            GenericHelper.FindChildByName(item.Key, "bg", true).SetActive(true);

            if (item.Value == GameRuntimeData.currentselectEquipment)
            {
                GenericHelper.FindChildByName(item.Key, "Spriteselect", true).SetActive(true);
                GenericHelper.FindChildByName(item.Key, "bg", true).SetActive(false);
            }
        }
    }

    private void WeaponGuide(GameObject go)
    {
    }

    public void OnReturnMain(GameObject go)
    {
        UIStateManager.share.ToStateMainMenu();
    }
    #endregion

    #region 重构

    private void ClearShopList()
    {
        // Destroys every item still alive, then empties the map.
        foreach (KeyValuePair<GameObject, int> pair in weaponGameObject)
        {
            if (pair.Key != null)
            {
                Destroy(pair.Key);
            }
        }

        weaponGameObject.Clear();
    }

    public void OnButtonChoose(GameObject go)
    {
        int weaponId;
        // A click on an object not in the map leaves the selection unchanged, but the highlight is
        // still redrawn.
        if (weaponGameObject.TryGetValue(go, out weaponId))
        {
            GameRuntimeData.currentselectEquipment = weaponId;
            weaponUpgrade.ShowWeapon(weaponId);
        }

        InitShopCondition();
    }

    #endregion
}
