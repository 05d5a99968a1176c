using UnityEngine;

/// <summary>
/// The currency header shown over the menu screens: gold, diamonds and energy. UIStateManager.ShowCommon
/// rebuilds it; the values are redrawn every frame, since energy refills with time.
/// </summary>
public class UIMainCommon : SceneState
{
    private UILabel labelGold;
    private UILabel labelDiamond;
    private UILabel labelEnergy;

    void Start()
    {
        labelGold = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "LabelGold", true);
        labelDiamond = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "LabelDiamond", true);
        labelEnergy = GenericHelper.FindChildWidgetByName<UILabel>(gameObject, "LabelEnergy", true);
    }

    void Update()
    {
        labelGold.text = GameDataMng.UserInfo.Gold.ToString();
        labelDiamond.text = GameDataMng.UserInfo.Diamond.ToString();
        labelEnergy.text = EnergyHelper.Energy.ToString();
    }
}
