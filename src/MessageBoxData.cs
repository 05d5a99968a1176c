/// <summary>
/// What a UIMessageBox shows: the text, whether only the confirm button is offered, and the two
/// buttons' texts.
/// </summary>
public class MessageBoxData
{
    public string body;
    public bool Single;
    public string OKString = "确定";
    public string CancelString = "取消";

    public MessageBoxData()
    {
    }

    public MessageBoxData(string body)
    {
        this.body = body;
    }

    public MessageBoxData(string body, bool single)
    {
        this.body = body;
        Single = single;
    }
}
