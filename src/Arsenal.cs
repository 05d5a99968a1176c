//Description:The script for arsenal used for weapon instancing
using System;
using UnityEngine;

[AddComponentMenu("Weapon/Arsenal")]

public class Arsenal : MonoBehaviour 
{
	/// <summary>
	/// Awake sets this and OnDestroy clears it, so it holds the most recently awakened Arsenal and
	/// is null once that one is gone.
	/// </summary>
	public static Arsenal instance;

	/// <summary>
	/// InitWeapon parents off-hand copies under this transform's "weaponScale" child.
	/// </summary>
	public Transform offHand;
	public delegate void OutsideDelegate(); 

	/// <summary>
	/// The main weapon equiped
	/// </summary>
	public Weapon equipedWeapon
	{
		get
		{
			// Returns null if InitWeapon never filled the active slot.
			return d_weapons[d_curWeapon];
		}
	}
	/// <summary>
	/// The side weapon as an asisstant offense.
	/// </summary>
	public Weapon ExtraWeapon
    {
        get 
		{
              // This is always slot 1, whichever slot is active.
              return d_weapons[1];
         }
    }
    /// <summary>
    /// Called with no arguments after each change of the active slot in SwitchWeapon, GetWeapon,
    /// RestoreMainWeapon and RestoreWeapon. A null value is skipped.
    /// </summary>
    public Action switchDelegate { get; set; }

	/// <summary>
	/// Four slots: slot 0 is the main weapon, slot 1 (what ExtraWeapon returns) the heavy weapon,
	/// then the Dagger and Projectile that PlayerSkill takes by name. Empty slots stay null and are
	/// skipped by SwitchWeapon.
	/// </summary>
	Weapon[] d_weapons = new Weapon[4];

	/// <summary>
	/// Index of the active slot. RestoreMainWeapon always returns it to 0.
	/// </summary>
	int d_curWeapon = 0;
    /// <summary>
    /// Only GetWeapon sets this, and RestoreWeapon switches back to it.
    /// </summary>
    int d_preWeapon = 0;
    public bool d_WeaponExchanged;
    //是否被强化
    public bool isWeaponEnhanced = false;
    public int weaponExchangeStatus = 0;
	public void SetAudioVolume(float volume)
	{
		// Empty slots are skipped, so this can be called before all four slots are filled.
		foreach (var w in d_weapons)
		{
			if (w != null)
			{
                w.SetAudioVolume(volume);
            }
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// An index of 4 or more does nothing. Otherwise the weapon from wd is built, filling or
	/// replacing that slot.
	/// </summary>
	public void InitWeapon( int index, WeaponInfo wd)
	{
		if (index < d_weapons.Length)
		{
			// The prefab is loaded from Resources by wd's path. The copy goes under this object's
			// "weaponScale" child with its local position, rotation and scale reset.
			GameObject weaponObj = Instantiate(Resources.Load<GameObject>(wd.GetPrefab())) as GameObject;
			if(null != weaponObj)
			{
				weaponObj.transform.parent = GenericHelper.FindChildByName(this.gameObject,"weaponScale",true).transform;
				weaponObj.transform.localPosition = Vector3.zero;
				weaponObj.transform.localRotation = Quaternion.identity;
				weaponObj.transform.localScale = Vector3.one;
				d_weapons[index] = weaponObj.GetComponent<Weapon>();
			}
			if(wd.GetBaseData().offHand)
			{
				// A second copy of the same prefab serves as the off hand. The main weapon reaches
				// it through offHandWeapon, and it takes isBothShoot from the base data.
				GameObject weaponObjOffHand = Instantiate(Resources.Load<GameObject>(wd.GetPrefab())) as GameObject;
				weaponObjOffHand.transform.parent = GenericHelper.FindChildByName(offHand.gameObject,"weaponScale",true).transform;
				weaponObjOffHand.transform.localPosition = Vector3.zero;
				weaponObjOffHand.transform.localRotation = Quaternion.identity;
				weaponObjOffHand.transform.localScale = Vector3.one;
				d_weapons[index].offHandWeapon = weaponObjOffHand.GetComponent<Weapon>();
				d_weapons[index].offHandWeapon.weaponData = wd;
				d_weapons[index].offHandWeapon.isOffHand = true;
				d_weapons[index].offHandWeapon.isBothShoot = wd.GetBaseData().isBothShoot;
				d_weapons[index].offHandWeapon.isComponent = false;
			}

			// Cleared first so that re-initialising a slot without a component does not keep an
			// earlier one.
			d_weapons[index].componentWeapon = null;//Components

			if (wd.GetBaseData().hasComponent != 0)
			{
				// hasComponent holds another weapon's id. That weapon's prefab goes under the main
				// weapon's componentTF, and unlike the two copies above, its scale is not reset.
				WeaponInfo w = UserInfoUtil.GetWeapon(wd.GetBaseData().hasComponent);
				
				GameObject component = Resources.Load<GameObject>(w.GetBaseData().prefab);
				
				if (component)
				{
					GameObject weaponObjComponent = Instantiate( component) as GameObject;
					weaponObjComponent.transform.parent = d_weapons[index].componentTF;
					weaponObjComponent.transform.localPosition = Vector3.zero;
					weaponObjComponent.transform.localRotation = Quaternion.identity;
					d_weapons[index].componentWeapon = weaponObjComponent.GetComponent<Weapon>();
					d_weapons[index].componentWeapon.weaponData = w;
					d_weapons[index].componentWeapon.isOffHand = false;
					d_weapons[index].componentWeapon.isComponent = true;
				}
				else
				{
					Debug.Log ("Can't find weapon prefab");
				}
			}

			d_weapons[index].weaponData = wd;
			d_weapons[index].isOffHand = false;
			d_weapons[index].isComponent = false;
            // Each weapon starts hidden until EquipWeapon or a switch turns it on.
            d_weapons[index].gameObject.SetActive(false);
		}
	}

	public void  EquipWeapon()
	{
		d_weapons[d_curWeapon].gameObject.SetActive(true);
	}

	public void DischargeWeapon()
	{
		d_weapons[d_curWeapon].gameObject.SetActive(false);
	}

	public void SwitchWeapon()
	{
		// With no slot 1 weapon nothing happens. This check also ensures the loop below finds a
		// non-null slot. From slot 0, a switch is also refused while slot 1 has no ammo left.
		if (null == ExtraWeapon)
		{
			return;
		}
		//当残弹为0 不能切换
		if (ExtraWeapon.weaponData.GetVolume() <= 0 && d_curWeapon == 0)
		{
			return;
		}
		d_weapons[d_curWeapon].gameObject.SetActive(false);
		do
		{
			// Example with slots 0 and 1 filled: from 0 the loop stops at 1. From 1 it passes
			// empty slots 2 and 3 and wraps to 0.
			d_curWeapon = (d_curWeapon+1) % d_weapons.Length;
		}while(d_weapons[d_curWeapon] ==  null);
		d_weapons[d_curWeapon].gameObject.SetActive(true);
		if(switchDelegate != null)
		{
			switchDelegate();
		}
	}

	public void GetWeapon(string weaponName)
    {
        // "Skill_Dagger" becomes "Dagger". A name without '_' is kept whole, since IndexOf returns
        // -1 and the substring starts at 0. The match is a case-insensitive prefix of the object
        // name, such as "Dagger(Clone)".
        string weaponRealName = weaponName.Substring(weaponName.IndexOf('_') + 1);
        for (int i = 0; i < d_weapons.Length; i++)
		{
            if(d_weapons[i] != null && d_weapons[i].gameObject.name.StartsWith(weaponRealName, StringComparison.CurrentCultureIgnoreCase))
            {
                d_preWeapon = d_curWeapon;
                d_curWeapon = i;
                break;
            }

		}
        // Deactivate before activating: when the match is the slot already in use, d_preWeapon
        // equals d_curWeapon and it stays on.
        d_weapons[d_preWeapon].gameObject.SetActive(false);
        d_weapons[d_curWeapon].gameObject.SetActive(true);


		if(switchDelegate != null)
		{
            switchDelegate();
            //再次获得武器时，重新计时
        }
        //计时时间应为使用持续时长+额外加成时长
        int currentIndex = GameRuntimeData.currentSelectPeople;
        //当前角色等级
        PlayerData playerData = UserInfoUtil.GetRoleSelected();
        RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo(currentIndex);
        float usedTime = 0;
        // This compares the full weaponName, not the stripped one.
        if (weaponName != "Projectile")//排除飞机技能
        {
            // Example: usedTime 10, level 3 and continueTime 2 give 10 + 2 × 2 = 14 seconds before
            // the main weapon returns.
            usedTime = GetCurrentWeaponData().usedTime + (roleInfo.Level - 1) * playerData.continueTime;
        }
        else
        {
            usedTime = GetCurrentWeaponData().usedTime ;
        }

        // Cancelling first means a second pickup restarts the timer instead of adding another
        // restore.
        CancelInvoke("RestoreMainWeapon");
        Invoke("RestoreMainWeapon", usedTime);
    }

	public WeaponData GetCurrentWeaponData()
	{
		return d_weapons[d_curWeapon].gameObject.GetComponent<Weapon>().weaponData.GetBaseData();
	}

	public GameObject GetCurrentWeapon()
	{
		return d_weapons[d_curWeapon].gameObject;
	}

	/// <summary>
	/// GetWeapon's timer calls this. It always goes back to slot 0 but keeps it hidden while the
	/// player is in a vehicle.
	/// </summary>
	public void RestoreMainWeapon()
	{
        d_weapons[d_curWeapon].gameObject.SetActive(false);
        d_curWeapon = 0;
        //处于交通工具状态
        if (PlayerShoot.instance.HasVehicle)
        {
            d_weapons[d_curWeapon].gameObject.SetActive(false);
        }
        else
        {
            d_weapons[d_curWeapon].gameObject.SetActive(true);
        }

		if(switchDelegate != null)
		{
			switchDelegate();
	
		}
	}

	public WeaponInfo GetWeaponData()
	{
		return d_weapons[d_curWeapon].weaponData;
	}

	/// <summary>
	/// Swaps back to the slot that was active before the last GetWeapon.
	/// </summary>
	public void RestoreWeapon()
	{
         d_weapons[d_curWeapon].gameObject.SetActive(false);
         d_weapons[d_preWeapon].gameObject.SetActive(true);
		 d_curWeapon = d_preWeapon;
		if(switchDelegate != null)
		{
			switchDelegate();
		}
	}
}
