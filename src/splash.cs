/*
 * Keeps the screen awake, stretches ce's y scale by the screen aspect ratio, copies the selected
 * store's settings into PRSettings, then loads scene 1.
 */
using UnityEngine;

public class splash : MonoBehaviour {
	public Transform ce;
	public string appVersion = "1.2.3";

	int splash_count = 0;
	public string[] bundleID;
	public string[] appName;

	public int Store = 0;

	void Awake () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		float aspectRatio = 1.0f * Screen.width / Screen.height;
		// With 1920x1080 and an x scale of 2, the y scale becomes 0.5 × 2 × 1.78 ≈ 1.78.
		float growthFactor = 0.5f * ce.localScale.x * aspectRatio;

		ce.localScale = new Vector3(ce.localScale.x, growthFactor, ce.localScale.z);
		
		PRSettings.Store = Store;
		PRSettings.bundleID = bundleID[Store];
		PRSettings.appName = appName[Store];
		PRSettings.appVersion = appVersion;
	}

	void Start () {
	}

	void Update () {
		// Counts frames, not seconds, so the load first fires on the 152nd Update.
		if (splash_count > 150) Application.LoadLevel(1);
		++splash_count;
	}
}
