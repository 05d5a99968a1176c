/*
 * Each frame, sets a UISlider to the vehicle's armor as a fraction of its maximum (e.g. 30 of 120
 * gives 0.25). It calls OnShowRoleHp on every frame the armor is at or below zero.
 */
using UnityEngine;

[AddComponentMenu("UI/GS VehicleHp")]
public class GSVehicleHp : MonoBehaviour {

    private GameObject mGameObject;

    void Start()
    {
        mGameObject = gameObject;
        mGameObject.GetComponent<UISlider>().value = 1;
    }

    void OnEnable()
    {
        if (mGameObject != null)
        {
            mGameObject.GetComponent<UISlider>().value = 1;
        }
    }
    // Update is called once per frame
    void Update()
    {
        mGameObject.GetComponent<UISlider>().value = GameScore.vehicleArmor / GameScore.vehicleArmorMax;

        if (GameScore.vehicleArmor <= 0f)
        {
            GSPanelMain.instance.OnShowRoleHp();
        }
    }
}
