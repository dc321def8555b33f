// Stand-in for the mobile ad plugin (GoogleMobileAd, its event controller and CEvent): no ad
// service is reached. A loaded interstitial is reported on a later frame, a shown one stays up
// for ShowFrames frames and is then closed, and a click (ClickInterstitial, from the start
// program) reports leaving the application and then the close.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The event that data handlers receive; no handler of the game takes one.</summary>
public class CEvent { }

public class AdEventDispatcher
{
	readonly Dictionary<string, EventHandlerFunction> m_handlers = new Dictionary<string, EventHandlerFunction>();

	public void addEventListener(string eventName, EventHandlerFunction handler)
	{
		EventHandlerFunction old;
		m_handlers.TryGetValue(eventName, out old);
		m_handlers[eventName] = old + handler;
	}

	public void dispatch(string eventName)
	{
		EventHandlerFunction h;
		if (m_handlers.TryGetValue(eventName, out h)) h();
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

	public static void SetGender(GoogleGender gender) { }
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

	/// <summary>Stand-in's own: the user clicks the shown interstitial (the start clicks only a shown one).</summary>
	public static void ClickInterstitial()
	{
		controller.dispatch("on_interstitial_ad_left_application");
		Close();
	}
}
