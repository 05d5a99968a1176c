/*
 * Shows a confirm dialog built from a prefab loaded from Resources and reports the choice through
 * an int callback: 1 for confirm, 0 for cancel. A static Create makes a holder GameObject carrying
 * this component, instantiates the panel under a parent (the shorter overloads use
 * SceneState.mUIRoot), and stores the data and callback. Unity then calls Start, which finds the
 * buttons, wires them and fills in the labels from the data. Either button handler invokes the
 * callback and then destroys both the panel and the holder.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIMessageBox : MonoBehaviour
{
    /// <summary>
    /// Instantiated panel. It lives under the given parent, while this component sits on a separate
    /// holder object, so both have to be destroyed.
    /// </summary>
    public GameObject root;
    private GameObject buttonConfirm;
    private GameObject buttonCancel;
    private GameObject labelContent;

    /// <summary>
    /// Read in Start, so it can still be changed after Create and before the next frame. Null
    /// leaves the prefab's own texts and both buttons visible.
    /// </summary>
    public MessageBoxData mdata;
    public Action<int> mcallback;

    /// <summary>
    /// World position of the confirm button captured in Start and written back on confirm.
    /// </summary>
    private Vector3 buttonFistPosition;
    private int eventid = 1;

    /// <summary>
    /// Convenience overload. With isSingle left true, the cancel button is hidden and the confirm
    /// button centered.
    /// </summary>
    public static UIMessageBox Create(string Body, bool isSingle=true, Action<int> callback=null)
    {
        MessageBoxData data = new MessageBoxData();

        data.body = Body;
        data.Single = isSingle;

        return Create(SceneState.mUIRoot, data, callback);
    }

    public static UIMessageBox Create(MessageBoxData data,Action<int> callback = null)
    {
        return Create(SceneState.mUIRoot, data, callback);
    }

    public static UIMessageBox Create(GameObject parent, MessageBoxData data, Action<int> callback = null)
    {
        // The holder is created at the scene root, not under parent; only the instantiated panel
        // is parented.
        GameObject callMeObject = new GameObject();
        callMeObject.name = "MessageBox";
        UIMessageBox crtThis = callMeObject.AddComponent<UIMessageBox>();

        Transform parentTransform = parent.transform;

        GameObject confirmPanel = Resources.Load<GameObject>("UI/Prefab/UIprefab/Panel - Confirm");
        crtThis.mdata = data;
        crtThis.root = Instantiate(confirmPanel) as GameObject;
        // Passing false keeps the prefab's local position, rotation and scale instead of
        // preserving its world transform under the new parent.
        crtThis.root.transform.SetParent(parentTransform, false);
        crtThis.mcallback = callback;

        return crtThis;
    }

    void Start()
    {
        // Instantiate appends "(Clone)" to the name, so the substring still matches. For any other
        // root, nothing is wired and the panel is only activated.
        if (root.name.Contains("Panel - Confirm"))
        {
            buttonConfirm = root.FindChildByName("Button - Confirm", true);
            buttonCancel = root.FindChildByName("Button - Cancel", true);
            labelContent = root.FindChildByName("Label - Confirm", true);

            UILabel yesLabel = buttonConfirm.GetComponentInChildren<UILabel>();
            UILabel noLabel = buttonCancel.GetComponentInChildren<UILabel>();

            buttonFistPosition = buttonConfirm.transform.position;

            UIEventListener.Get(buttonConfirm).onClick = OnConfirm;
            UIEventListener.Get(buttonCancel).onClick = OnCancel;

            // onKey uses += while onClick uses =, so key handlers already on the confirm button
            // stay registered.
            UIEventListener.Get(buttonConfirm).onKey+=OnKeyConfirm;

            if (mdata!=null)
            {
                // Single mode zeroes the local x to center the confirm button, swaps its texture
                // and hides cancel.
                if (mdata.Single)
                {
                    Vector3 tmp = buttonConfirm.transform.localPosition;
                    tmp.x = 0;
                    buttonConfirm.transform.localPosition = tmp;
                    SetTexturePixelPerfect(buttonConfirm.GetComponent<UITexture>());
                    buttonCancel.SetActive(false); 
                }

                yesLabel.text = mdata.OKString;
                noLabel.text = mdata.CancelString;
                labelContent.GetComponent<UILabel>().text = mdata.body;
            }
        }

        root.SetActive(true);
    }

    /// <summary>
    /// Swaps in a texture loaded from Resources and resizes the widget to its native size. It is
    /// skipped when the widget is missing, the load fails or that texture is already set, so
    /// repeated calls change nothing.
    /// </summary>
    private void SetTexturePixelPerfect(UITexture texture)
    {
        Texture tmp = Resources.Load("UI/MainMenu/Deadbutton2") as Texture;

        if (texture != null && tmp != null && texture.mainTexture != tmp)
        {
            texture.mainTexture = tmp;
            texture.MakePixelPerfect();
        }

    }

    /// <summary>
    /// Space or the first joystick button act as confirm while the confirm button receives key
    /// events.
    /// </summary>
    private void OnKeyConfirm(GameObject go, KeyCode code)
    {
        if (code == KeyCode.Space || code == KeyCode.JoystickButton0)
        {
            OnConfirm(this.gameObject);
        }
    }

    #region - Button Callbacks -

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the button can still be moved back after
    /// the call. The callback runs before DestroyMe.
    /// </summary>
    public void OnConfirm(GameObject go)
    {
        eventid = 1;
        buttonCancel.SetActive(true);
        GameObject.Destroy(root);
        buttonConfirm.transform.position = buttonFistPosition;

        if (mcallback != null)
        {
            mcallback(eventid);
        }

        DestroyMe();
    }

    /// <summary>
    /// Hides the panel at once so it disappears before the deferred destroy; the callback receives
    /// 0.
    /// </summary>
    void OnCancel(GameObject go)
    {
        eventid = 0;
        root.SetActive(false);
        if (mcallback!=null)
        {
            mcallback(eventid);
        }

        DestroyMe();
    }

    #endregion

    /// <summary>
    /// Removes both the instantiated panel and the holder object that carries this component.
    /// </summary>
    private void DestroyMe()
    {
        Destroy(root);
        Destroy(this.gameObject);
    }
}
