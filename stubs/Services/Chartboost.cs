// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): no ad is ever available; calls are logged.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        private string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        public static void cacheInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost.cacheInterstitial " + location);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost.hasInterstitial " + location + ": none");
            // Always false in this stub, so callers never show an ad; the real SDK answers true
            // once an interstitial has been cached.
            return false;
        }

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost.showInterstitial " + location);
        }
    }
}
