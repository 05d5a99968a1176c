using UnityEngine;

/// <summary>
/// 角色升级界面
/// </summary>
public class UICharacterUpgrade:MonoBehaviour
{
     
    public GameObject root;
    public GameObject preScene;
    #region UI组件
    GameObject buttonReturn;//返回
    #endregion
    // Use this for initialization

    void Start()
    {  
        Init();
    }

    // Update is called once per frame
    void Update()
    {
     
    }

    void Init()
    {
        // The return button is looked up under root, which must be assigned before Start.
        buttonReturn = GenericHelper.FindChildByName(this.root, "Button - Return");
        UIEventListener.Get(buttonReturn).onClick=(GameObject go) =>
        {
            OnReturnCharacter(go);
        };
    }

    private void OnReturnCharacter(GameObject go)
    {
        // Hides this screen and shows the one it was opened from.
        root.SetActive(false);
        preScene.SetActive(true);
    }
}
