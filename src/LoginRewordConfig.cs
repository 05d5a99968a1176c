/// <summary>
/// The sign-in reward of one day (a row of Data/LoginRewardConfig.json).
/// </summary>
public class LoginRewordConfig
{
    public int Day;
    public int ItemID;
    public int Num;
}
