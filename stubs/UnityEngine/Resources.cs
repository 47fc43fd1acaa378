// Stand-in for the Unity engine: TextAsset, Resources (files under Host.resources_folder) and PlayerPrefs (memory table, saved to Host.prefs_file).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

public sealed class TextAsset : Object {
	public byte[] bytes { get; }
	public string text => Encoding.UTF8.GetString(bytes);
	public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text); }
	internal TextAsset(byte[] bytes) { this.bytes = bytes; }
	public override string ToString() => text;
}

public static class Resources {
	static readonly string[] texts = { ".txt", ".json", ".bytes", ".xml", ".csv" }, images = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff", ".exr" };
	// a registered object first, then a text or image file path.* under the resources folder
	public static Object Load(string path) {
		if (Host.registered.TryGetValue(path, out var o)) return o;
		string dir = Path.Combine(Host.resources_folder, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
		if (!Directory.Exists(dir)) return null;
		foreach (var f in Directory.GetFiles(dir, name + ".*")) {
			if (Path.GetFileNameWithoutExtension(f) != name) continue;
			string ext = Path.GetExtension(f).ToLowerInvariant();
			if (System.Array.IndexOf(texts, ext) >= 0) return new TextAsset(File.ReadAllBytes(f)) { name = name };
			// Any image file loads as a blank 64 by 64 Texture2D with its contents ignored, where
			// Unity loads the picture itself.
			if (System.Array.IndexOf(images, ext) >= 0) return new Texture2D(64, 64) { name = name };
		}
		return null;
	}
}

public static class PlayerPrefs {
	internal static Dictionary<string, object> table = new Dictionary<string, object>();
	public static int GetInt(string key, int def = 0) => table.TryGetValue(key, out var v) && v is int i ? i : def;
	public static void SetInt(string key, int v) { table[key] = v; }
	public static float GetFloat(string key, float def = 0) => table.TryGetValue(key, out var v) && v is float f ? f : def;
	public static void SetFloat(string key, float v) { table[key] = v; }
	public static void Save() {
		// With no prefs file set, Save keeps values only in memory, where Unity writes them to
		// persistent storage.
		if (Host.prefs_file == null) return;
		var d = new Dictionary<string, string[]>();
		foreach (var kv in table) d[kv.Key] = new[] { kv.Value is int ? "i" : "f", System.Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture) };
		File.WriteAllText(Host.prefs_file, JsonSerializer.Serialize(d));
	}
	internal static void load() {
		if (Host.prefs_file == null || !File.Exists(Host.prefs_file)) return;
		table.Clear();
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Host.prefs_file)))
			table[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1], inv) : (object)float.Parse(kv.Value[1], inv);
	}
}
}
