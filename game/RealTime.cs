/*
 * Measures unscaled frame time in statics: deltaTime is the realtimeSinceStartup gap between
 * Updates. After a level load the baseline is reset, so the first delta is near zero.
 */
using UnityEngine;

public class RealTime : MonoBehaviour {
	public static float lastRealTime;
	public static float deltaTime = 0;
	bool reset = false;
	void Awake () {
		lastRealTime = Time.realtimeSinceStartup;
	}

	void OnLevelWasLoaded (int level) {
		reset = true;
	}

	void Update () {
		if (reset) {
			lastRealTime = Time.realtimeSinceStartup;
			reset = false;
		}
	    deltaTime = Time.realtimeSinceStartup - lastRealTime;
	    lastRealTime = Time.realtimeSinceStartup;
	}
}
