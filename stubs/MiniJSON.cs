// Stand-in for the MiniJSON plug-in (Prime31's MiniJSON): decoding and encoding through System.Text.Json.
using System.Collections;
using System.Text.Json;

/// <summary>
/// Decodes JSON into Hashtable, ArrayList, string, double, bool or null, giving null for malformed
/// input; encodes through System.Text.Json.
/// </summary>
public static class MiniJSON {
	public static object jsonDecode(string json) {
		if (json == null) return null;
		try {
			using (JsonDocument d = JsonDocument.Parse(json)) return value(d.RootElement);
		} catch (JsonException) {
			return null;
		}
	}

	static object value(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = value(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement i in e.EnumerateArray()) a.Add(value(i));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object json) {
		try {
			return JsonSerializer.Serialize(json, json == null ? typeof(object) : json.GetType());
		} catch (System.NotSupportedException) {
			return null;
		}
	}
}
