// Stand-in for the iOS in-app purchase plugin: nothing was ever paid, so a restore finds nothing.
using UnityEngine;

public class ISN_Result
{
    public readonly bool IsSucceeded;

    public ISN_Result(bool succeeded)
    {
        IsSucceeded = succeeded;
    }
}

public class IOSInAppPurchaseManager
{
    static IOSInAppPurchaseManager instance;

    public static IOSInAppPurchaseManager Instance
    {
        get { return instance ?? (instance = new IOSInAppPurchaseManager()); }
    }

    public void RestorePurchases()
    {
        Debug.Log("[billing] restore purchases: none to restore");
    }
}
