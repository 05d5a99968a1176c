// Stand-in for the app store: a purchase is asked for and never completes, so nothing is paid or
// granted. Only a test's own call completes one (see the game's UIStateManager.UpdateAwesome).
using System.Collections.Generic;
using UnityEngine;

public class StoreHelper
{
    static readonly StoreHelper instance = new StoreHelper();

    /// <summary>The products asked for, none of them paid.</summary>
    public readonly List<string> Requested = new List<string>();

    public static StoreHelper getInstance()
    {
        return instance;
    }

    public void Buy(string productId)
    {
        Requested.Add(productId);
        Debug.Log("store: purchase of " + productId + " asked for; the store stand-in never completes it");
    }
}
