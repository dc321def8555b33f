/*
 * The contract for a banner ad: its id, size and anchor, its visibility and load state, show, hide
 * and refresh calls, and listeners added or removed by event name.
 */
using UnityEngine;

public interface GoogleMobileAdBanner {
	int id {get;}
	int width {get;}
	int height {get;}
	void Hide();
	void Show();
	void Refresh();
	bool IsLoaded { get;}
	bool IsOnScreen { get;}
	bool ShowOnLoad { get; set;}
	void addEventListener(string eventName, EventHandlerFunction handler);
	void addEventListener(string eventName, DataEventHandlerFunction handler);
	void removeEventListener(string eventName, EventHandlerFunction handler);
	void removeEventListener(string eventName, DataEventHandlerFunction handler);
	
	GADBannerSize size {get;}
	TextAnchor anchor {get;}
}
