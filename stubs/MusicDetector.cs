// Stand-in for the native MusicDetector plug-in (ads, analytics events, the device's music player).
// It records what the game asks; no other player runs on this machine, so no music is playing.
using System.Collections.Generic;

public static class MusicDetector
{
	public static bool adsShown;
	public static readonly List<string> events = new List<string>();
	public static void ShowAds(bool show) { adsShown = show; }
	public static void PostFlurryEvent(string name, string value) { events.Add(name + ": " + value); }
	public static bool IsMusicPlaying() { return false; }
}
