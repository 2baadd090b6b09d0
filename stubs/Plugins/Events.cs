// Stand-in for the Android plugins' event model (UnionAssets.FLE: CEvent, EventDispatcher) and their
// SA_Singleton<T> base, plus StandIns.Reset, which has no counterpart on a phone: the tests call it
// to give each run the fresh services of a newly started app.
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using ChartboostSDK;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;

		public CEvent(string name, object data) { this.name = name; this.data = data; }
	}

	public class EventDispatcher
	{
		Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();

		public void addEventListener(string eventName, Action handler) { addEventListener(eventName, e => handler()); }

		public void addEventListener(string eventName, Action<CEvent> handler)
		{
			if(!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Action<CEvent>>();
			listeners[eventName].Add(handler);
		}

		public void dispatch(string eventName, object data = null)
		{
			if(!listeners.ContainsKey(eventName)) return;
			foreach(Action<CEvent> handler in listeners[eventName].ToArray()) handler(new CEvent(eventName, data));
		}
	}
}

public class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : new()
{
	static T _instance;

	public static T instance
	{
		get
		{
			if(_instance == null) _instance = new T();
			return _instance;
		}
	}

	internal static void Reset() { _instance = default(T); }
}

public static class StandIns
{
	public static void Reset()
	{
		SA_Singleton<AndroidAdMobController>.Reset();
		SA_Singleton<AndroidInAppPurchaseManager>.Reset();
		SA_Singleton<GooglePlayConnection>.Reset();
		SA_Singleton<GooglePlayManager>.Reset();
		SA_Singleton<GoogleCloudMessageService>.Reset();
		AndroidInAppPurchaseManager.ClearListeners();
		Chartboost.Reset();
		AppLovin.preloaded = false;
		Advertisement.Reset();
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		GoogleCloudMessageService.servicesAvailable = true;
		AndroidRateUsPopUp.open = null;
	}
}
