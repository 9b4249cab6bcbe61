// Stand-in for the Google in-app billing plug-in's GoogleIABManager: the purchase events.
// No code in stubs/ raises purchaseSucceededEvent (this stand-in never takes payment); tests that
// need a paid purchase raise it themselves.
using System;

public static class GoogleIABManager
{
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;

    internal static void RaisePurchaseFailed(string error, int response)
    {
        if (purchaseFailedEvent != null)
            purchaseFailedEvent(error, response);
    }
}
