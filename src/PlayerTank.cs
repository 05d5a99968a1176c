/*
 * Sets up the tank's gun in Awake and forwards fire start and stop to it, and fires left or right
 * run triggers on the Animator cached in Start.
 */
using UnityEngine;

[AddComponentMenu("Player/Player Tank")]
public class PlayerTank : MonoBehaviour
{
    private float d_damage;
    private const string RUN_LEFT_STATE = "IsRunLeft";
    private const string RUN_RIGHT_STATE = "IsRunRight";

    public Weapon weapon { get; set; }

    private Animator mAnimator;
    private GameObject mGameObject;

    void Awake()
    {
        // Awake expects a VehicleGun on the same object; the next three lines configure it as a
        // standalone weapon with no component weapon.
        weapon = GetComponent<VehicleGun>();
        weapon.weaponData = WeaponInfo.Create(300);
        weapon.componentWeapon = null;
        weapon.isComponent = false;
    }
    void Start()
    {
        mGameObject = gameObject;
        mAnimator = mGameObject.GetComponent<Animator>();
    }

    public void StartFire()
    {
        weapon.OnStartFire();
    }

    public void StopFire()
    {
        weapon.OnStopFire();
    }     

    public void SetRunLeft()
    {
        mAnimator.SetTrigger(RUN_LEFT_STATE);
    }

    public void SetRunRight()
    {
        mAnimator.SetTrigger(RUN_RIGHT_STATE);
    }
}
