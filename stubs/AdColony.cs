// Stand-in for the AdColony Unity plug-in: configured zones have a video; showing one reports started, finished and the V4VC result.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AdColony {
	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;
	public static Action<bool, string> OnAdAvailabilityChange;

	public static string reward_name = "";
	public static int reward_amount;

	static HashSet<string> zones = new HashSet<string>();

	// Handlers of objects the scene has destroyed are dropped, as a new scene would have dropped them.
	static T live<T>(T d) where T : Delegate {
		return d == null ? null : (T)Delegate.Combine(d.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object o) || o != null).ToArray());
	}

	public static void Configure(string app_version, string app_id, params string[] zone_ids) {
		zones = new HashSet<string>(zone_ids);
		foreach (string z in zone_ids) live(OnAdAvailabilityChange)?.Invoke(true, z);
	}

	public static bool IsVideoAvailable(string zone_id) { return zones.Contains(zone_id); }

	public static bool ShowVideoAd(string zone_id) {
		if (!IsVideoAvailable(zone_id)) return false;
		live(OnVideoStarted)?.Invoke();
		live(OnVideoFinished)?.Invoke(true);
		live(OnV4VCResult)?.Invoke(true, reward_name, reward_amount);
		return true;
	}
}
