// Stand-in for the AppLovin ad plug-in: showing an interstitial only writes a log line.
using UnityEngine;

public static class AppLovin
{
    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin: interstitial shown");
    }
}
