/*
 * Fills one stage card in a stage-selection list and handles choosing it. init first resolves the
 * card's child nodes through Start. It then writes the stage number, description and background
 * texture, and gives the card a locked, selected or selectable look from
 * StageMissionConfig.isLocked and the saved GameDataMng.UserInfo.StageIdSelected. Clicking the
 * choose button resets every sibling card under the same parent to selectable, marks this card as
 * chosen, and saves the new selected stage ID.
 */
using UnityEngine;

/// <summary>
/// stage地图对象上挂的脚本
/// </summary>
public class StageMap : MonoBehaviour
{
    //取出关卡名节点，为显示关卡名内容做准备
    GameObject mapNameLabelNode;
    //取出关卡描述节点，为显示关卡描述内容做准备
    GameObject mapDescriptionLabelNode;
    //取得按钮的节点，以便于将“选择”变为灰色，显示“已选择”图片
    GameObject btnChooseNode;
    //取得图片的节点，以便于将图片置灰，显示“已选择”图片
    GameObject sprChooseNode;
    //罩子，将已完成的关卡遮住
    GameObject coverNode;
    //显示锁住的图片，当前面的三个关卡完成后再亮出
    GameObject lockSprNode;
    //Stage名字Label
    UILabel stageName;
    //Stage描述Label
    UILabel stageDescription;
    //Stage地图bg
    GameObject spriteMapbg;
    /// <summary>
    /// Copied from the config in init, and ChooseMap writes it into the saved selection. The click
    /// callback is bound only in init, so the two always see the same value.
    /// </summary>
    int stageID;

    //对区分的地图类型的赋值，开局盖棺定论的用美术做的地图
    public MapType mType = MapType.EMPTY;

    // Use this for initialization
    void Start()
    {
        mapNameLabelNode = GenericHelper.FindChildByName(gameObject, "MapName", true);
        mapDescriptionLabelNode = GenericHelper.FindChildByName(gameObject, "MapDescription", true);
        btnChooseNode = GenericHelper.FindChildByName(gameObject, "BtnChoose", true);                     
        sprChooseNode = GenericHelper.FindChildByName(gameObject, "SprChoose", true);
        lockSprNode = GenericHelper.FindChildByName(gameObject, "LockSprite", true);
        coverNode = GenericHelper.FindChildByName(gameObject, "Cover", true);
        stageName = GenericHelper.FindChildWidgetByName<UILabel>(mapNameLabelNode, "MapNameLabel", true);
        stageDescription = GenericHelper.FindChildWidgetByName<UILabel>(mapDescriptionLabelNode, "MapDescriptionLabel", true);
        spriteMapbg = GenericHelper.FindChildByName(gameObject, "SpriteMapbg", true);
    }

    /// <summary>
    /// 关卡的初始化
    /// </summary>
    /// <param name="info">关卡的配置</param>
    public void init(StageMissionConfig info)
    {
        // Start is run here so the child nodes are looked up before they are used. Unity calls
        // Start only before the object's first frame update, which can come after init.
        Start();
        stageID = info.stageID;
        //显示关卡名
        if (stageName)
        {
            // Example: stageID 3 gives the label 第3关.
            stageName.text = string.Format("第{0}关", info.stageID);
        }
        //显示关卡描述

        if (stageDescription)
        {
            stageDescription.text = info.description;
        }

        spriteMapbg.GetComponent<UITexture>().mainTexture = Resources.Load(info.stagePicture) as Texture;
        //未解锁时的关卡的显示状态
        if (info.isLocked)
        {
            coverNode.SetActive(true);
            Destroy(sprChooseNode);
            Destroy(btnChooseNode);
            lockSprNode.SetActive(true);
        }
        //解锁后的关卡的显示状态
        else
        {
            // Only the card whose ID equals the saved selection shows the chosen sprite. Every
            // other unlocked card shows the button instead.
            if (stageID == GameDataMng.UserInfo.StageIdSelected)
            {
                sprChooseNode.SetActive(true);
                //同时当前关卡不应该有按钮显示
                btnChooseNode.SetActive(false);
            }//的关卡应该有按钮显示，同时当前关卡不应该有“已选择”的文本
            else
            {
                sprChooseNode.SetActive(false);
                btnChooseNode.SetActive(true);
            }
        }

        //绑定该按钮的回调函数
        if (btnChooseNode)
        {
            UIEventListener.Get(btnChooseNode).onClick = ChooseMap;
        }
    }

    /// <summary>
    /// 选择地图
    /// </summary>
    /// <param name="go">按钮对象</param>
    private void ChooseMap(GameObject go)
    {
        // Iterating a Transform walks its direct children, so this visits every card under the
        // shared parent, this one included. The null checks cover cards whose nodes are not found.
        foreach (Transform parentNode in gameObject.transform.parent)
        {
            //获得当前地图的父节点的按钮
            GameObject parentBtnChooseNode = GenericHelper.FindChildByName(parentNode.gameObject, "BtnChoose", true);
            if (parentBtnChooseNode)
            {
                parentBtnChooseNode.SetActive(true);
            }
            GameObject parentSprChooseNode = GenericHelper.FindChildByName(parentNode.gameObject, "SprChoose", true);
            if (parentSprChooseNode)
            {
                parentSprChooseNode.SetActive(false);
            }
        }
        // Set after the loop, which had just made this card selectable too.
        btnChooseNode.SetActive(false);
        sprChooseNode.SetActive(true);
        //保存玩家选择的关卡编号
        //存储当前选择的关卡的编号
        GameDataMng.UserInfo.StageIdSelected = stageID;
        UserInfoUtil.Save();
    }
}
