// Stand-in for the Heyzap Unity SDK: a fetched tag has an incentivized video; showing it reports show, then complete.
using System.Collections.Generic;

public static class HeyzapAds {
	public const int FLAG_NO_OPTIONS = 0;
	internal static bool started;

	public static void start(string publisher_id, int options) {
		started = true;
		HZIncentivizedAd.fetched.Clear();
	}
}

public static class HZIncentivizedAd {
	public delegate void AdDisplayListener(string state, string tag);
	static AdDisplayListener listener;
	internal static HashSet<string> fetched = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener l) { listener = l; }

	public static void fetch(string tag) {
		if (HeyzapAds.started) fetched.Add(tag);
		listener?.Invoke(HeyzapAds.started ? "available" : "fetched_failed", tag);
	}

	public static bool isAvailable(string tag) { return fetched.Contains(tag); }

	public static void show(string tag) {
		if (!fetched.Remove(tag)) {
			listener?.Invoke("failed", tag);
			return;
		}
		// Show and complete both fire inside this call here; in the SDK the complete result comes
		// only after the video has played.
		listener?.Invoke("show", tag);
		listener?.Invoke("incentivized_result_complete", tag);
	}
}
