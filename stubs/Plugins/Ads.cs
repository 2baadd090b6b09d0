// Stand-ins for the ad services: Unity Ads (UnityEngine.Advertisements), AdMob
// (AndroidAdMobController, GoogleMobileAdBanner, GADBannerSize), Chartboost (ChartboostSDK) and
// AppLovin. They print what the phone would show and fire the events the game listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool ready;
		/// <summary>How the viewer ends the next video; the host's dialog command sets it.</summary>
		public static ShowResult viewerResult = ShowResult.Finished;

		public static void Initialize(string appId, bool testMode)
		{
			ready = true;
			Console.WriteLine("[Unity Ads] started for game " + appId + (testMode ? " (test mode)" : ""));
		}

		/// <summary>
		/// This stub reports ready for any zone once Initialize has run, unlike Unity Ads, which
		/// reports ready only when a video for that zone has loaded.
		/// </summary>
		public static bool isReady(string zoneId = null) { return ready; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = viewerResult;
			viewerResult = ShowResult.Finished;
			Console.WriteLine("[Unity Ads] plays a video" + (zoneId == null ? "" : " in " + zoneId) + ": " + result);
			// The result callback runs before Show returns, unlike Unity Ads, where it comes after
			// the video closes, on a later frame.
			if(options != null && options.resultCallback != null) options.resultCallback(result);
		}

		internal static void Reset()
		{
			ready = false;
			viewerResult = ShowResult.Finished;
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		static HashSet<CBLocation> cached = new HashSet<CBLocation>();
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;

		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location);
			Console.WriteLine("[Chartboost] interstitial cached");
			if(didCacheInterstitial != null) didCacheInterstitial(location);
		}

		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		public static void showInterstitial(CBLocation location)
		{
			cached.Remove(location);
			Console.WriteLine("[Chartboost] shows an interstitial; the viewer closes it");
			if(didCloseInterstitial != null) didCloseInterstitial(location);
		}

		internal static void Reset()
		{
			cached.Clear();
			didCloseInterstitial = null;
			didCacheInterstitial = null;
		}
	}
}

public static class AppLovin
{
	internal static bool preloaded;

	public static void InitializeSdk() { Console.WriteLine("[AppLovin] started"); }
	public static void SetUnityAdListener(string gameObjectName) { }

	public static void PreloadInterstitial()
	{
		preloaded = true;
		Console.WriteLine("[AppLovin] interstitial preloaded");
	}

	public static bool HasPreloadedInterstitial() { return preloaded; }

	public static void ShowInterstitial()
	{
		preloaded = false;
		Console.WriteLine("[AppLovin] shows an interstitial");
	}
}

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	public void Show() { Console.WriteLine("[AdMob] banner shown"); }
	public void Hide() { Console.WriteLine("[AdMob] banner hidden"); }
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	bool loaded;

	public void Init(string bannerUnitId) { Console.WriteLine("[AdMob] started with banner unit " + bannerUnitId); }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner();
		banner.Show();
		return banner;
	}

	public void SetInterstisialsUnitID(string unitId) { }

	public void LoadInterstitialAd()
	{
		loaded = true;
		Console.WriteLine("[AdMob] interstitial loaded");
	}

	public void ShowInterstitialAd()
	{
		if(!loaded)
		{
			Console.WriteLine("[AdMob] no interstitial loaded");
			return;
		}
		loaded = false;
		Console.WriteLine("[AdMob] shows an interstitial");
		dispatch("on_interstitial_ad_opened");
	}
}
