/*
 * Holds per-build switches for ads, development mode and tracking, plus the app name, which Awake
 * resets to the default when it is null or empty.
 */
using UnityEngine;

public class BundleData : SingletonController<BundleData> {
	public bool UseAds = false;
	public bool IsDevelopment = true;
	public string AppName = "DefaultAppName";
	public bool UseTracking = false;

	override public void Awake() {
		base.Awake();
		if( AppName == null || AppName.Length == 0 ) {
			AppName = "DefaultAppName";
		}
	}
}
