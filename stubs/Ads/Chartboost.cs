// Stand-in for the Chartboost ad plug-in (CBExternal, CBLocation): showing an interstitial only
// writes a log line naming the location.
using UnityEngine;

namespace ChartboostSDK
{
    public static class CBExternal
    {
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial shown at " + location);
        }
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
