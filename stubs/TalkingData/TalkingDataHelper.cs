// Stand-in for the TalkingData analytics SDK and the game's wrapper around it: events are recorded in
// memory (Events) and logged; nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

public enum AccountType
{
    REGISTERED = 1
}

public class TDGAAccount
{
    public string AccountId { get; private set; }

    internal TDGAAccount(string id)
    {
        AccountId = id;
    }

    public void SetAccountName(string name)
    {
        TalkingDataHelper.Record("SetAccountName", name);
    }

    public void SetLevel(int level)
    {
        TalkingDataHelper.Record("SetLevel", level.ToString());
    }

    public void SetAccountType(AccountType type)
    {
        TalkingDataHelper.Record("SetAccountType", type.ToString());
    }

    public void SetGameServer(string server)
    {
        TalkingDataHelper.Record("SetGameServer", server);
    }
}

public static class TalkingDataHelper
{
    /// <summary>What was reported, in order: "name: details".</summary>
    public static readonly List<string> Events = new List<string>();

    static TDGAAccount account;

    internal static void Record(string name, string details)
    {
        string line = name + ": " + details;
        Events.Add(line);
        Debug.Log("analytics " + line);
    }

    /// <summary>
    /// Returns this machine's name, not a device identifier made by the TalkingData SDK.
    /// </summary>
    public static string GetDeviceId()
    {
        return SystemInfoDeviceId;
    }

    /// <summary>This machine's name stands for the device.</summary>
    static string SystemInfoDeviceId
    {
        get { return System.Environment.MachineName; }
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        if (account == null || account.AccountId != accountId)
        {
            account = new TDGAAccount(accountId);
        }
        Record("SetAccount", accountId);
        return account;
    }

    public static void OnReward(double amount, string reason)
    {
        Record("OnReward", amount + " " + reason);
    }

    public static void OnUseItem(string item, int number)
    {
        Record("OnUseItem", item + " x" + number);
    }

    public static void OnPurchaseItem(string item, int number, double price)
    {
        Record("OnPurchaseItem", item + " x" + number + " for " + price);
    }

    public static void OnEvent(string eventId, Dictionary<string, object> parameters)
    {
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> kv in parameters)
        {
            parts.Add(kv.Key + "=" + kv.Value);
        }
        Record("OnEvent", eventId + " {" + string.Join(", ", parts) + "}");
    }

    public static void OnKill()
    {
        Record("OnKill", "");
    }

    /// <summary>
    /// Empty here; the TalkingData SDK turns its verbose logging off.
    /// </summary>
    public static void SetVerboseLogDisabled()
    {
    }

    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualCurrency, string paymentType)
    {
        Record("OnChargeRequest", orderId + " " + iapId + " " + amount + " " + currency + " " + virtualCurrency + " " + paymentType);
    }

    public static void OnChargeSuccess(string orderId)
    {
        Record("OnChargeSuccess", orderId);
    }
}
