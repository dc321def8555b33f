// Stand-in for the mobile ad plugin (GoogleMobileAd, its event controller and CEvent): no ad
// service is reached. A loaded interstitial is reported on a later frame, a shown one stays up
// for ShowFrames frames and is then closed, and a click (ClickInterstitial, from the start
// program) reports leaving the application and then the close.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public string name;
	public object data;
	public CEvent(string name, object data) { this.name = name; this.data = data; }
}

public class AdEventDispatcher
{
	readonly Dictionary<string, List<EventHandlerFunction>> m_handlers = new Dictionary<string, List<EventHandlerFunction>>();
	readonly Dictionary<string, List<DataEventHandlerFunction>> m_dataHandlers = new Dictionary<string, List<DataEventHandlerFunction>>();

	public void addEventListener(string eventName, EventHandlerFunction handler) { Get(m_handlers, eventName).Add(handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Get(m_dataHandlers, eventName).Add(handler); }
	public void removeEventListener(string eventName, EventHandlerFunction handler) { Get(m_handlers, eventName).Remove(handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Get(m_dataHandlers, eventName).Remove(handler); }

	public void dispatch(string eventName)
	{
		foreach (EventHandlerFunction h in Get(m_handlers, eventName).ToArray()) h();
		foreach (DataEventHandlerFunction h in Get(m_dataHandlers, eventName).ToArray()) h(new CEvent(eventName, null));
	}

	static List<T> Get<T>(Dictionary<string, List<T>> d, string k)
	{
		List<T> l;
		if (!d.TryGetValue(k, out l)) d[k] = l = new List<T>();
		return l;
	}
}

public static class GoogleMobileAd
{
	public static int ShowFrames = 50;
	public static bool IsInited { get; private set; }
	public static string InterstisialUnitId { get; private set; } = "";
	public static bool IsInterstitialShown { get; private set; }
	public static AdEventDispatcher controller { get; private set; } = new AdEventDispatcher();

	static bool s_loaded;
	static int s_shownFrames;
	static readonly Queue<string> s_next = new Queue<string>();

	static GoogleMobileAd()
	{
		Engine.FrameEnd += Tick;
		Engine.Resetting += () => { IsInited = s_loaded = IsInterstitialShown = false; s_next.Clear(); controller = new AdEventDispatcher(); };
	}

	static void Tick()
	{
		int n = s_next.Count;
		for (int i = 0; i < n; i++) controller.dispatch(s_next.Dequeue());
		if (IsInterstitialShown && ++s_shownFrames >= ShowFrames) Close();
	}

	static void Close()
	{
		IsInterstitialShown = false;
		s_next.Enqueue("on_interstitial_ad_closed");
	}

	public static void Init(string androidUnitId, string iosUnitId)
	{
		IsInited = true;
		SetInterstisialsUnitID(androidUnitId, iosUnitId);
		Console.WriteLine("[ads] initialised");
	}

	public static void SetInterstisialsUnitID(string androidUnitId, string iosUnitId)
	{
		InterstisialUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iosUnitId : androidUnitId;
	}

	public static void SetGender(GoogleGenger gender) { }
	public static void AddTestDevice(string deviceId) { }

	public static void LoadInterstitialAd()
	{
		if (s_loaded) return;
		s_loaded = true;
		s_next.Enqueue("on_interstitial_ad_loaded");
	}

	public static void ShowInterstitialAd()
	{
		if (!s_loaded || IsInterstitialShown) return;
		s_loaded = false;
		IsInterstitialShown = true;
		s_shownFrames = 0;
		Console.WriteLine("[ads] interstitial shown");
		controller.dispatch("on_interstitial_ad_opened");
	}

	/// <summary>Stand-in's own: the user clicks the shown interstitial.</summary>
	public static void ClickInterstitial()
	{
		if (!IsInterstitialShown) return;
		controller.dispatch("on_interstitial_ad_left_application");
		Close();
	}
}
