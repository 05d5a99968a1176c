using UnityEngine;

/// <summary>
/// Shows one tutorial step: the hint (a swaying hand, the text bubble and a highlight) is put over
/// the step's target, and a click on one of the event targets ends the step through
/// PlayerGuideMain.DestroyNewPlayerGuide.
/// </summary>
public class PlayerGuide : MonoBehaviour
{
    public int id;

    private GameObject hint;
    private Transform[] targets;
    private GameObject shownParent;

    /// <summary>
    /// The six vectors place the hint's parts relative to parent: the hand's position and rotation,
    /// the text bubble's position and scale, and the highlight's position and scale. Every caller
    /// passes false and 0 for the last two, which change nothing.
    /// </summary>
    public void GuidePlayerStep(GuideManager.GuideType type, GameObject holder, string text, Transform parent, Transform[] eventTargets,
        Vector3 handPosition, Vector3 handRotation, Vector3 tipPosition, Vector3 tipScale, Vector3 maskPosition, Vector3 maskScale,
        bool flag, int num)
    {
        // A step shown again, for example when its screen opens again, replaces the earlier hint.
        OnLeave();

        // The run's guide box is hidden between its steps: it shows with the hint.
        if (!parent.gameObject.activeSelf)
        {
            shownParent = parent.gameObject;
            shownParent.SetActive(true);
        }
        hint = NGUITools.AddChild(parent.gameObject, Resources.Load<GameObject>("UI/Prefab/PlayerGuide"));
        Transform hand = hint.FindChildByName("Hand").transform;
        Transform tip = hint.FindChildByName("Tip").transform;
        Transform mask = hint.FindChildByName("Mask").transform;

        hand.localPosition = handPosition;
        hand.localEulerAngles = handRotation;
        tip.localPosition = tipPosition;
        tip.localScale = tipScale;
        tip.gameObject.FindChildWidgetByName<UILabel>("Label").text = text;
        mask.localPosition = maskPosition;
        mask.localScale = maskScale;

        targets = eventTargets;
        foreach (Transform target in targets)
        {
            UIEventListener listener = UIEventListener.Get(target.gameObject);
            // The step ends before the target's own handlers run, so a handler that starts the next
            // step finds this one finished.
            listener.onClick = new UIEventListener.VoidDelegate(OnTargetClick) + listener.onClick;
        }
    }

    void OnTargetClick(GameObject go)
    {
        PlayerGuideMain.share.DestroyNewPlayerGuide(id);
    }

    public void OnLeave()
    {
        if (targets != null)
        {
            foreach (Transform target in targets)
            {
                // A target destroyed with its screen has no handler left to remove.
                if (target != null)
                {
                    UIEventListener.Get(target.gameObject).onClick -= OnTargetClick;
                }
            }
            targets = null;
        }

        if (hint != null)
        {
            Destroy(hint);
        }
        if (shownParent != null)
        {
            shownParent.SetActive(false);
            shownParent = null;
        }
    }
}
