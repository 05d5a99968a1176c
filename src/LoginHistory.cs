using System.Collections.Generic;
using Thrift.Protocol;

/// <summary>
/// The accounts that logged in on this device, the latest first, kept in a file of their own.
/// </summary>
public class LoginHistory
{
    const string FileName = "loginHistory.json";

    static LoginHistory mInstance;

    [TDataMember(1)]
    public List<string> accounts = new List<string>();

    public static LoginHistory Instance()
    {
        if (mInstance == null)
        {
            mInstance = GameSaveLoadMng.loadStringFromFile<LoginHistory>(FileName, false) ?? new LoginHistory();
        }
        return mInstance;
    }

    /// <summary>
    /// The last account that logged in, or an empty string when none has.
    /// </summary>
    public string GetInfo()
    {
        return accounts.Count > 0 ? accounts[0] : string.Empty;
    }

    /// <summary>
    /// Moves the account to the front of the list and saves it.
    /// </summary>
    public void SetInfo(string account)
    {
        accounts.Remove(account);
        accounts.Insert(0, account);
        GameSaveLoadMng.saveStringToFile(FileName, this, false);
    }
}
