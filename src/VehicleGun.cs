using UnityEngine;

/// <summary>
/// The tank's gun: PlayerTank gives it weapon 300 and starts and stops it with the tank; it fires
/// like any Weapon.
/// </summary>
[AddComponentMenu("Weapon/Vehicle Gun")]
public class VehicleGun : Weapon
{
}
