/// <summary>
/// How an enemy was hit last (Health.GetKilledType); None until a skill or the charge sets it.
/// </summary>
public enum BarrierKilledType
{
    None,
    ByCharge,
    BySkill,
}
