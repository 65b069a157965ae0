// Stand-in for AdBuddiz's Unity binding (an ad service, not rebuilt): its calls only log.
using UnityEngine;

public static class AdBuddizBinding {
	public static void SetAndroidPublisherKey(string key) { Debug.Log("AdBuddiz: Android publisher key set"); }
	public static void SetIOSPublisherKey(string key) { Debug.Log("AdBuddiz: iOS publisher key set"); }
	public static void CacheAds() { Debug.Log("AdBuddiz: caching ads"); }
}
