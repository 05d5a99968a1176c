/*
 * Shows the selected character's stats and lets the player leave or open the upgrade panel. Start
 * hides the shared common UI and runs init once, guarded by m_start. init finds the buttons under
 * root, binds return and upgrade, and clears the Up button's click. Upgrade hides root and
 * activates the sibling panel named Panel - CharacterUpgrade.
 */
using UnityEngine;

public class StateCharacter : SceneState
{
    GameObject buttonReturn;
    GameObject buttonGolden;
    GameObject buttonDiamond;

    GameObject buttonUp;
    GameObject buttonUpgrade;
    GameObject characterList;
    GameObject characterListItem;

    //对象的父节点
    public GameObject root;

    /// <summary>
    /// Set on the first Init, so later calls neither rebind the buttons nor add the list row again.
    /// </summary>
    bool m_start = false;

    string buttonNameReturn = "Button - Return";
    string buttonNameUp = "Button - Up";
    string buttonNameUpgrade = "Button - Upgrade";

    string shopListName = "UIGrid";
    string shopListItemName = "Template_Item";

    string labelCharacterName = "名字 ";
    string labelCharacterHp = "生命值：";
    string labelCharacterDefence = "护甲值：";

	void Start () 
    {
        gameObject.SetActive(true);
        UIStateManager.share.ShowCommon(false);
        Init();
	}

    void Init()
    {
        if (m_start)
        {
            return;
        }

        m_start = true;

        init();
    }

    void init()
    {
        buttonReturn = GenericHelper.FindChildByName(root, buttonNameReturn, true);

        buttonUp = GenericHelper.FindChildByName(root, buttonNameUp, true);
        buttonUpgrade = GenericHelper.FindChildByName(root, buttonNameUpgrade, true);

        UIEventListener.Get(buttonReturn).onClick = OnReturnMain;
        UIEventListener.Get(buttonUpgrade).onClick = OnUpgrade;
        // Clears any handler on this button, so clicking it does nothing here.
        UIEventListener.Get(buttonUp).onClick = null;

        InitCharacterList();
    }

    //创建角色列表
    void InitCharacterList()
    {
        characterList = GenericHelper.FindChildByName(root, shopListName, true);
        characterListItem = GenericHelper.FindChildByName(characterList, shopListItemName, true);
        
        // Runs once: a single row is cloned from the template for the role returned by
        // UserInfoUtil.GetRoleSelected.
        for (int i = 0; i < 1; i++)
        {
            GameObject listItem = NGUITools.AddChild(characterList, characterListItem);
            listItem.SetActive(true);

            PlayerData role = UserInfoUtil.GetRoleSelected();

            GameObject characterName = GenericHelper.FindChildByName(listItem, "CharacterName", true);
            // Each label is a fixed prefix followed by the value; for example, hp 100 reads
            // 生命值：100.
            characterName.GetComponentInChildren<UILabel>().text = labelCharacterName + role.name;

            GameObject characterHp = GenericHelper.FindChildByName(listItem, "CharacterHp", true);
            characterHp.GetComponentInChildren<UILabel>().text = labelCharacterHp + role.hp;

            GameObject characterDefence = GenericHelper.FindChildByName(listItem, "CharacterDefence", true);
            characterDefence.GetComponentInChildren<UILabel>().text = labelCharacterDefence + role.armor;
        }

        characterList.GetComponent<UIGrid>().repositionNow = true;
    }

    //返回按钮
    void OnReturnMain(GameObject go)
    {
        mStateParent.ToStateLast();
    }

    //升级按钮
    void OnUpgrade(GameObject go)
    {
        //先关闭ButtonHolder节点，再将Panel节点的显示打开
        root.SetActive(false);
        
        GameObject panel = GenericHelper.FindChildByName(root.transform.parent.gameObject, "Panel - CharacterUpgrade", true);
        panel.SetActive(true);
    }
}
