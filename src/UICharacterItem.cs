/*
 * Shows one character slot: a lock marker driven by the stored role's unlock state, plus weapon
 * objects for the selected weapon. Init must run before Show, since it stores the role and finds
 * the lock object. Show refreshes the role from player data each time, and it rebuilds weapons
 * only when the selected weapon id has changed since the last call.
 */
using UnityEngine;
/// <summary>
/// 角色显示
/// </summary>
public class UICharacterItem : MonoBehaviour
{
    #region UI组件
    GameObject uiLock;//锁定图
    #endregion
    RoleInfo roleInfo;
    GameObject weaponLeft;
    GameObject weaponRight;
    
    /// <summary>
    /// Must run before Show, because ShowLock reads roleInfo and uiLock.
    /// </summary>
    public void Init(RoleInfo roleInfo)
    {
        this.roleInfo = roleInfo;
        uiLock = GenericHelper.FindChildByName(this.gameObject, "locked");
    }

    /// <summary>
    /// The isSelected argument is not read.
    /// </summary>
    public void Show(bool isSelected)
    {
        ShowLock();
        ShowCharacter();
        ShowWeapon();
    }

    void ShowCharacter()
    {
    }

    void ShowLock()
    {
        // Fetches the role again by ID so the lock state follows the latest player data.
        roleInfo = UserInfoUtil.GetOneRoleInfo(roleInfo.ID);
        uiLock.SetActive(!roleInfo.IsUnLock());
    }

    /// <summary>
    /// -1 ensures the first ShowWeapon call always builds the weapons.
    /// </summary>
    int lastWpID = -1;

    /// <summary>
    /// 显示武器
    /// </summary>
    void ShowWeapon()
    {
        WeaponData info = GameRuntimeData.GetPlayerWeaponSelected();
        // Skips the rebuild when the selected weapon has not changed.
        if (lastWpID == info.id)
            return;

        lastWpID = info.id;

        ClearWeapon();
        GameObject prefab = Resources.Load<GameObject>(info.prefabUI);

        // weaponRight is passed by ref so the callee can assign the object it creates, which
        // ClearWeapon later destroys. The off-hand slot is filled only when the weapon has one.
        ShowOneWeapon(prefab, ref weaponRight, "main_hand");
        if (info.offHand)
            ShowOneWeapon(prefab, ref weaponLeft, "off_hand");
    }

    void ShowOneWeapon(GameObject prefab, ref GameObject weapon, string name)
    {
    }

    void ClearWeapon()
    {
        if (weaponLeft)
            GameObject.Destroy(weaponLeft.gameObject);
        if(weaponRight)
            GameObject.Destroy(weaponRight.gameObject);
    }

    public void Clear()
    {
        ClearWeapon();
        // Destroys only this component, not its GameObject.
        Destroy(this);
    }
}
