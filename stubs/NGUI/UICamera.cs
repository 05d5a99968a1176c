// Stand-in for NGUI 3's UICamera: the component on the camera that draws the UI. mainCamera is the
// camera of the first enabled UICamera (the deepest first, as NGUI sorts them), else the first enabled
// camera on the "UI" layer. Events are handled by that camera, so it is also currentCamera.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    public static Camera currentCamera { get { return mainCamera; } }

    public static Camera mainCamera
    {
        get
        {
            list.RemoveAll(c => c == null);
            foreach (UICamera c in list)
                if (c.enabled && c.gameObject.activeInHierarchy) return c.GetComponent<Camera>();
            int ui = LayerMask.NameToLayer("UI");
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                if (cam.enabled && cam.gameObject.layer == ui) return cam;
            return null;
        }
    }

    void Awake()
    {
        list.RemoveAll(c => c == null);
        list.Add(this);
        list.Sort((a, b) => b.GetComponent<Camera>().depth.CompareTo(a.GetComponent<Camera>().depth));
    }

    void OnDestroy()
    {
        list.Remove(this);
    }
}
