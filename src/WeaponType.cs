/// <summary>
/// Type of Barrier.weaponType; nothing reads it, so it has no values.
/// </summary>
public enum WeaponType
{
}
