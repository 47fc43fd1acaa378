// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): after Initialize every zone is ready; Show reports its result.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static string game_id;

		public static void Initialize(string gameId, bool testMode = false) { game_id = gameId; }

		public static bool IsReady(string zoneId = null) { return game_id != null; }

		public static void Show(string zoneId = null, ShowOptions options = null) {
			options?.resultCallback?.Invoke(IsReady(zoneId) ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
