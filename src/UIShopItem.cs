/*
 * Closes a shop confirmation panel. Start hooks the ButtonConfirm child of root, and clicking it
 * hides root without destroying it.
 */
using UnityEngine;

public class UIShopItem : MonoBehaviour
{
    public GameObject root;

    private GameObject buttonConfirm;

    #region callbacks    
    private void Start()
    {
        buttonConfirm = GenericHelper.FindChildByName(root, "ButtonConfirm", true);
        UIEventListener.Get(buttonConfirm).onClick = OnConfirm;
    }    

    private void Update()
    {
    }

    private void OnConfirm(GameObject go)
    {
        root.SetActive(false);
    }
    #endregion
}
