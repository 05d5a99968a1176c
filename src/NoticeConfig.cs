/// <summary>
/// The notice shown on a new day's first visit to the menu.
/// </summary>
public class NoticeConfig
{
}
