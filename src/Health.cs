using System;
using UnityEngine;

/// <summary>
/// Hit points of an enemy or obstacle. Barrier sets HealthValue and wires the signals; weapons and
/// projectiles call OnDamage. The first hit is remembered (the HP bar shows from then on) and the
/// death is signalled once.
/// </summary>
public class Health : MonoBehaviour
{
    public float HealthValue;
    public bool invincible;
    /// <summary>
    /// How the last hit was dealt; skills and the charge set it before they hurt.
    /// </summary>
    public BarrierKilledType GetKilledType;

    public Action damageSignals;
    public Action dieSignals;
    public Action bumpSignals;
    public Action headSignals;

    bool d_firstHit = true;
    bool d_dead = false;

    /// <summary>
    /// True until the first hit lands.
    /// </summary>
    public bool IsFirstHit()
    {
        return d_firstHit;
    }

    public void OnDamage(float damage)
    {
        OnDamage(damage, false);
    }

    /// <summary>
    /// isBurn marks burning damage (kindled shots, blasts); it costs HP like any other hit.
    /// </summary>
    public void OnDamage(float damage, bool isBurn)
    {
        if (d_dead || invincible)
        {
            return;
        }

        d_firstHit = false;
        HealthValue -= damage;
        if (damageSignals != null)
        {
            damageSignals();
        }

        if (HealthValue <= 0f)
        {
            d_dead = true;
            if (dieSignals != null)
            {
                dieSignals();
            }
        }
    }

    /// <summary>
    /// A hit from an obstacle's blast: its weapon damage.
    /// </summary>
    public void OnDamage(BarrierData data, bool isBurn)
    {
        OnDamage(data.weaponDamage, isBurn);
    }
}
