using Thrift.Protocol;

/// <summary>
/// One card of the seven-day sign-in.
/// </summary>
public class LoginInfo
{
    [TDataMember(1)]
    public int Day;

    public LoginInfo()
    {
    }
}
