// Stand-ins for the touch pad and the ad and offer-wall SDKs that the game calls: each prints one
// line for what it was asked to do.
using UnityEngine;

// The on-screen touch pad: down while the start holds a finger on it.
public class Joystick : MonoBehaviour
{
	public bool fingerDown;
	public bool IsFingerDown() { return fingerDown; }
}

// The AdMob interstitial plug-in.
public static class AMInterstitial
{
	public static void StartSDK(string appId, bool testing) { Host.Log("AdMob: SDK started for " + appId); }
	public static void ShowInterstitial() { Host.Log("AdMob: interstitial shown"); }
}

// The Chartboost plug-in: it keeps whether an interstitial is cached.
public static class ChartBoostAndroid
{
	static bool cached;

	public static void init(string appId, string appSignature) { Host.Log("Chartboost: init " + appId); }
	public static void onStart() { Host.Log("Chartboost: started"); }
	public static bool hasCachedInterstitial(string location) { return cached; }

	public static void cacheInterstitial(string location)
	{
		cached = true;
		Host.Log("Chartboost: interstitial cached");
	}

	public static void showInterstitial(string location)
	{
		cached = false;
		Host.Log("Chartboost: interstitial shown");
	}
}

// The ad network manager.
public static class AdvertisementManager
{
	public static void StartAds() { Host.Log("Ads: started"); }
}

// The Tapjoy offer wall: it earns nothing.
public static class TapjoyPlugin
{
	public static void ShowOffers() { Host.Log("Tapjoy: offer wall shown"); }
	public static void GetTapPoints() { Host.Log("Tapjoy: 0 tap points"); }
}
