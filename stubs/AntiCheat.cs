// Stand-in for the Anti-Cheat Toolkit plug-in (CodeStage.AntiCheat): plain values, prefs kept through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredByte {
		/// <summary>
		/// Kept as a plain byte here; the toolkit keeps it encrypted in memory.
		/// </summary>
		byte value;
		public static implicit operator ObscuredByte(byte b) { return new ObscuredByte { value = b }; }
		public static implicit operator byte(ObscuredByte o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	public static class ObscuredPrefs {
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
