/// <summary>
/// Direction of a swipe read by ShooterInput; None is no swipe.
/// </summary>
public enum SwipeDir
{
    None,
    Left,
    Right,
    Up,
    Down,
}
