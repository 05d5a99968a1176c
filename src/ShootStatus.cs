/// <summary>
/// State of the run kept by ShootManager.gameStatus.
/// </summary>
public enum ShootStatus
{
    Idle,
    Running,
    Dead,
    Final,
}
