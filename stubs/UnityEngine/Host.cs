// Stand-in for the Unity engine: the host's part (frame loop, scene, input, screen, resources), which Unity itself does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

public static class Host {
	public static float step = 1f / 60f;
	public static RuntimePlatform platform = RuntimePlatform.Android;
	public static string resources_folder = default_resources;
	public static string last_url;
	public static bool quit;
	static string _prefs_file;
	public static string prefs_file { get => _prefs_file; set { _prefs_file = value; PlayerPrefs.load(); } }

	internal static string default_resources => Path.Combine(AppContext.BaseDirectory, "Resources");
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<Component> components = new List<Component>();
	internal static List<Object> doomed = new List<Object>();
	internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();
	internal static bool finger;
	internal static Touch touch;
	internal static HashSet<KeyCode> keys_next = new HashSet<KeyCode>(), keys_now = new HashSet<KeyCode>();
	static bool in_frame;
	static List<Exception> failures = new List<Exception>();

	// one frame: Awake, Start, Update, LateUpdate, then the destroys; a script's exception is rethrown when the frame is over
	public static void Frame() {
		keys_now = keys_next; keys_next = new HashSet<KeyCode>();
		Time.time += Time.deltaTime; Time.realtimeSinceStartup += step;
		in_frame = true;
		try {
			var snap = components.ToArray();
			foreach (var c in snap) if (live(c) && !c.awoken) wake(c);
			foreach (var c in snap) if (c is MonoBehaviour b && live(b) && b.enabled && b.awoken && !b.started) { b.started = true; call(b, "Start"); }
			foreach (var c in snap) if (c is MonoBehaviour b && live(b) && b.enabled && b.started) call(b, "Update");
			foreach (var c in snap) if (c is MonoBehaviour b && live(b) && b.enabled && b.started) call(b, "LateUpdate");
			var d = doomed.ToArray(); doomed.Clear();
			foreach (var o in d) Object.DestroyImmediate(o);
			objects.RemoveAll(g => g.destroyed); components.RemoveAll(c => c.destroyed);
		} finally { in_frame = false; }
		// Unity logs a script's exception and goes on; here the frame goes on too, but once it is
		// over the first exception is rethrown and any later ones are dropped.
		if (failures.Count > 0) { var e = failures[0]; failures.Clear(); ExceptionDispatchInfo.Capture(e).Throw(); }
	}
	public static void Run(float seconds) { for (float t = 0; t < seconds - step / 2; t += step) Frame(); }

	public static void Reset() {
		foreach (var g in objects) g.destroyed = true;
		foreach (var c in components) c.destroyed = true;
		objects.Clear(); components.Clear(); doomed.Clear(); registered.Clear(); failures.Clear();
		Time.time = Time.realtimeSinceStartup = 0; Time.timeScale = 1; step = 1f / 60f;
		finger = false; Input.mouse = Vector3.zero; keys_next.Clear(); keys_now.Clear();
		PlayerPrefs.table.Clear(); _prefs_file = null;
		SetScreen(800, 480); platform = RuntimePlatform.Android; resources_folder = default_resources;
		last_url = null; quit = false; Random.rng = new System.Random(1);
	}

	public static void TouchDown(Vector2 screen) { finger = true; touch.position = screen; }
	public static void TouchMove(Vector2 screen) { touch.position = screen; }
	public static void TouchUp() { finger = false; }
	public static void Tap(Vector2 screen) { TouchDown(screen); Frame(); TouchUp(); Frame(); }
	public static void PressKey(KeyCode k) { keys_next.Add(k); }
	public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }
	public static void Register(string path, Object o) { registered[path] = o; }
	public static T MakePrefab<T>(T root) where T : Object {
		var g = root as GameObject ?? (root as Component).gameObject;
		g.transform.parent_raw(null);
		mark(g);
		return root;
	}
	static void mark(GameObject g) { g.prefab = true; foreach (var t in g.transform.children) mark(t.gameObject); }
	public static Vector2 WorldToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

	static bool live(Component c) => !c.destroyed && !c.gameObject.prefab && c.gameObject.activeInHierarchy;
	internal static void wake(GameObject g) {
		if (!g.activeInHierarchy || g.prefab) return;
		foreach (var c in g.comps.ToArray()) wake(c);
		foreach (var t in g.transform.children.ToArray()) wake(t.gameObject);
	}
	// Awake once, then OnEnable, as a component comes onto an active object
	internal static void wake(Component c) {
		if (c.destroyed) return;
		if (!c.awoken) { c.awoken = true; call(c, "Awake"); }
		if (c is Behaviour b && b.enabled) call(c, "OnEnable");
	}
	static Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
	// a method of that name with zero or one parameter, public or private, on the type or its bases
	internal static MethodInfo method(Type type, string name, object value = null) {
		var key = (type, name, value?.GetType());
		if (methods.TryGetValue(key, out var found)) return found;
		MethodInfo best = null;
		for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != name) continue;
				var ps = m.GetParameters();
				if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) { best = m; break; }
				if (ps.Length == 0 && best == null) best = m;
			}
		return methods[key] = best;
	}
	internal static void call(Component c, string name) { if (c is MonoBehaviour) { var m = method(c.GetType(), name); if (m != null) call(c, m, null); } }
	internal static void call(Component c, MethodInfo m, object[] args) {
		try { m.Invoke(c, args); }
		catch (TargetInvocationException e) {
			// Outside Frame the exception reaches the caller at once instead of being kept for the
			// frame's end.
			if (!in_frame) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			Debug.Log(e.InnerException); failures.Add(e.InnerException);
		}
	}
}
}
