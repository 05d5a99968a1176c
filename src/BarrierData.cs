using System.Collections.Generic;

/// <summary>
/// One enemy or obstacle kind (a row of Data/BarrierData.json).
/// </summary>
public class BarrierData
{
    public string name;
    /// <summary>Resources path of the barrier prefab.</summary>
    public string prefab;
    public float hp;
    public bool isInvincible;
    /// <summary>Counted by the campaign stage mission whose conditionType is the same.</summary>
    public string condition;

    /// <summary>Distance from the player at which the barrier shows itself.</summary>
    public float displayDistance;
    /// <summary>Distance from the player at which it starts its attack.</summary>
    public float attackAnimate;
    /// <summary>Seconds the dead body stays before it is destroyed.</summary>
    public float deadTime;
    /// <summary>Seconds it lives on its own; above 0.1 it is not tied to its map segment.</summary>
    public float liveTime;
    public float speed;
    public bool isBossObstacle;

    public bool hasDrop;
    public bool isHasDropIcon;
    /// <summary>DropDB names, drawn by dropWeights; an empty name drops nothing.</summary>
    public List<string> dropNames;
    public List<int> dropWeights;

    /// <summary>Damage of its attack, its missile or its blast.</summary>
    public float weaponDamage;
    /// <summary>Seconds between shots.</summary>
    public float weaponCD;
    /// <summary>Speed of its shot; an exploding obstacle hands it to its explosion.</summary>
    public float weaponInfo;
    public float weaponDistance;
    /// <summary>Blast radius of an exploding obstacle.</summary>
    public float weaponSpeed;
    /// <summary>Upward speed of its shot.</summary>
    public float speedY;
    /// <summary>Seconds a shot takes to come back to launch height; 0 for a straight shot.</summary>
    public float g_time;
}
