using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step row of an activity page (UIActivity): what the step asks for, up to four rewards with
/// their icons, and a mark once it has been rewarded.
/// </summary>
public class UIItemActivity : MonoBehaviour
{
    public void Init(ActivityInfo info)
    {
        GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "LabelDescription", true).text = info.GetDescription();
        GenericHelper.FindChildByName(gameObject, "Flag", true).SetActive(info.isReward);

        string[] icons = { info.GetIcon1(), info.GetIcon2(), info.GetIcon3(), info.GetIcon4() };
        Dictionary<int, int> rewards = info.GetReward();
        int index = 0;
        foreach (KeyValuePair<int, int> reward in rewards)
        {
            // Rewards past the fourth have no slot.
            if (index >= icons.Length)
            {
                break;
            }
            GameObject slot = GenericHelper.FindChildByName(gameObject, "Reward" + (index + 1), true);
            slot.SetActive(true);
            slot.GetComponent<UISprite>().spriteName = icons[index];
            GenericHelper.FindChildWidgetByName<UILabel>(slot, "Label", true).text = "x" + reward.Value;
            index++;
        }
        // Slots without a reward are hidden.
        for (; index < icons.Length; index++)
        {
            GenericHelper.FindChildByName(gameObject, "Reward" + (index + 1), true).SetActive(false);
        }
    }
}
