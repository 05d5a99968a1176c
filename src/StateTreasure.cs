/*
 * Builds the treasure screen: scales every anchor found by the part name AnchorScale, then clones
 * Template under UIGrid once per treasureConfig entry. Key 1000 uses the Template_Item layout and
 * every other key uses Template_Treasure, and each layout gets a UITreausre component.
 */
using UnityEngine;

public class StateTreasure : SceneState
{
    private GameObject template;
    private GameObject mRoot;

    void Start()
    {
        GameObject[] anchors = gameObject.FindChildrenByPartName("AnchorScale");
        foreach (GameObject anchor in anchors)
        {
            anchor.IpadScale();
        }

        Init();
    }

    private void Init()
    {
        GameObject _return = gameObject.FindChildByName("Button - Return");
        UIEventListener.Get(_return).onClick = OnReturn;

        mRoot = gameObject.FindChildByName("mRoot");

        GameObject grid = gameObject.FindChildByName("UIGrid");
        template = grid.FindChildByName("Template");
        foreach (var pair in GameDataMng.GameInfo.treasureConfig)
        {
            GameObject target = NGUITools.AddChild(grid, template);

            GameObject layout;
            if (pair.Key == 1000)
            {
                layout = target.FindChildByName("Template_Item");
            }
            else
            {
                layout = target.FindChildByName("Template_Treasure");
            }

            target.SetActive(true);
            layout.SetActive(true);

            // id and mRoot are set before init() so that init can use them.
            UITreausre treasureInfo = layout.AddComponent<UITreausre>();
            treasureInfo.id = pair.Key;
            treasureInfo.mRoot = mRoot;
            treasureInfo.init();
        }
    }

    private void OnReturn(GameObject go)
    {
        // If the previous state is a treasure panel, returning goes to the home page instead of
        // back to that panel.
        if (UIStateManager.share.mStateLast.name.Contains("Panel - Treasure"))
        {
            UIStateManager.share.ToStateHomePage();
            return;
        }

        UIStateManager.share.ToStateLast();
    }

    private void OnDisable()
    {
        // Clears the game-info UI lists whenever this screen is disabled.
        GameDataMng.GameInfo.ClearAllUIList();
    }

}
