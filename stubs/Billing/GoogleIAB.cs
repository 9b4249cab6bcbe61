// Stand-in for the Google in-app billing plug-in's GoogleIAB: nothing is ever charged.
// Every purchase fails at once through GoogleIABManager.purchaseFailedEvent.
using UnityEngine;

public static class GoogleIAB
{
    /// <summary>
    /// Google Play's response code for "billing unavailable".
    /// </summary>
    private const int BillingUnavailable = 3;

    public static void init(string key)
    {
        Debug.Log("GoogleIAB: init");
    }

    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase " + sku + " failed: billing unavailable");
        GoogleIABManager.RaisePurchaseFailed("Billing unavailable", BillingUnavailable);
    }
}
