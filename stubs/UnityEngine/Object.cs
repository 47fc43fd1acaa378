// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

/// <summary>
/// Anything other than a GameObject or Component comes back as a shallow memberwise copy that keeps
/// the source name, whereas Unity gives every instantiated clone a "(Clone)" suffix.
/// </summary>
public class Object {
	internal bool destroyed;
	string _name = "";
	public virtual string name { get => _name; set => _name = value; }
	internal static bool alive(Object o) => (object)o != null && !o.destroyed;
	public static implicit operator bool(Object o) => alive(o);
	public static bool operator ==(Object a, Object b) { bool x = alive(a), y = alive(b); return x && y ? ReferenceEquals(a, b) : x == y; }
	public static bool operator !=(Object a, Object b) => !(a == b);
	public override bool Equals(object o) => o is Object ob ? this == ob : o == null && !alive(this);
	public override int GetHashCode() => base.GetHashCode();
	public override string ToString() => name;
	internal Object copy() => (Object)MemberwiseClone();

	public static Object Instantiate(Object o, Vector3 pos, Quaternion rot) => clone(o, pos, rot);
	public static void Destroy(Object o) { if (alive(o)) Host.doomed.Add(o); }
	public static void DestroyImmediate(Object o) {
		if (!alive(o)) return;
		if (o is GameObject g) { g.transform.parent_raw(null); kill(g); }
		else if (o is Component c) { if (c is Transform) throw new InvalidOperationException("can't destroy a Transform"); c.destroyed = true; c.gameObject.comps.Remove(c); }
		else o.destroyed = true;
	}
	static void kill(GameObject g) {
		g.destroyed = true;
		foreach (var c in g.comps) c.destroyed = true;
		foreach (var t in g.transform.children) kill(t.gameObject);
	}

	// clones a GameObject hierarchy (or a Component's), repointing references inside it at the clones
	static Object clone(Object o, Vector3 pos, Quaternion rot) {
		GameObject src = o as GameObject ?? (o as Component)?.gameObject;
		if (src == null) return o.copy();
		var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		var made = new List<Component>();
		GameObject root = copy_go(src, map, made);
		root.name = src.name + "(Clone)";
		root.transform.localPosition = pos; root.transform.localRotation = rot;
		foreach (var c in made) {
			if (c is Transform) continue;
			for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object ov && map.TryGetValue(ov, out var nv)) f.SetValue(c, nv);
					else if (v is Array a) {
						var b = (Array)a.Clone();
						for (int i = 0; i < b.Length; i++) if (b.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) b.SetValue(ne, i);
						f.SetValue(c, b);
					}
				}
		}
		Host.wake(root);
		return map[o];
	}
	static GameObject copy_go(GameObject src, Dictionary<Object, Object> map, List<Component> made) {
		var g = new GameObject(src.name, false) { activeSelf = src.activeSelf };
		map[src] = g;
		foreach (var c in src.comps) {
			// MemberwiseClone copies every field, private and non-serialized ones included, while
			// Unity's Instantiate copies only serialized fields.
			var n = (Component)c.copy();
			n.gameObject = g; n.awoken = n.started = false;
			n.cloned();
			g.comps.Add(n); made.Add(n); map[c] = n; Host.components.Add(n);
		}
		g.transform = (Transform)g.comps[0];
		g.transform.children = new List<Transform>();
		g.transform.parent_ref = null;
		foreach (var ch in src.transform.children) {
			var cg = copy_go(ch.gameObject, map, made);
			cg.transform.parent_ref = g.transform; g.transform.children.Add(cg.transform);
		}
		return g;
	}
}

public sealed class GameObject : Object {
	internal List<Component> comps = new List<Component>();
	internal bool prefab;
	public Transform transform { get; internal set; }
	public bool activeSelf { get; internal set; } = true;
	public GameObject() : this("New Game Object") { }
	public GameObject(string name) : this(name, false) { transform = (Transform)add(typeof(Transform)); }
	internal GameObject(string name, bool _) { this.name = name; Host.objects.Add(this); }
	public bool activeInHierarchy => activeSelf && (transform.parent_ref == null || transform.parent_ref.gameObject.activeInHierarchy);
	public bool active { get => activeInHierarchy; set => SetActive(value); }
	/// <summary>
	/// Deactivating calls no OnDisable on any component here, unlike Unity.
	/// </summary>
	public void SetActive(bool v) {
		if (v == activeSelf) return;
		bool was = activeInHierarchy;
		activeSelf = v;
		if (!was && activeInHierarchy) Host.wake(this);
	}
	public static GameObject Find(string name) {
		foreach (var g in Host.objects) if (!g.destroyed && !g.prefab && g.name == name && g.activeInHierarchy) return g;
		return null;
	}
	public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); gather(l, includeInactive); return l.ToArray(); }
	void gather<T>(List<T> l, bool inactive) {
		if (!inactive && !activeInHierarchy) return;
		foreach (var c in comps) if (c is T t) l.Add(t);
		foreach (var ch in transform.children) ch.gameObject.gather(l, inactive);
	}
	public T AddComponent<T>() where T : Component { var c = add(typeof(T)); if (activeInHierarchy && !prefab) Host.wake(c); return (T)c; }
	Component add(Type type) {
		var c = (Component)Activator.CreateInstance(type, true);
		c.gameObject = this; comps.Add(c); Host.components.Add(c);
		return c;
	}
	public void SendMessage(string method, object value = null) { if (activeInHierarchy) deliver(method, value); }
	public void BroadcastMessage(string method, object value = null) {
		if (!activeInHierarchy) return;
		deliver(method, value);
		foreach (var ch in transform.children.ToArray()) ch.gameObject.BroadcastMessage(method, value);
	}
	/// <summary>
	/// A message that no component handles is dropped silently, whereas Unity's SendMessage by
	/// default logs an error that it has no receiver.
	/// </summary>
	void deliver(string method, object value) {
		foreach (var c in comps.ToArray()) {
			if (!(c is MonoBehaviour) || c.destroyed) continue;
			var m = Host.method(c.GetType(), method, value);
			if (m != null) Host.call(c, m, m.GetParameters().Length == 0 ? null : new[] { value ?? default_of(m.GetParameters()[0].ParameterType) });
		}
	}
	static object default_of(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
}

public class Component : Object {
	internal bool awoken, started;
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	internal virtual void cloned() { }
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
	public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
	public void BroadcastMessage(string method, object value = null) => gameObject.BroadcastMessage(method, value);
}

public class Behaviour : Component {
	bool _enabled = true;
	public bool enabled {
		get => _enabled;
		// Setting enabled to false calls no OnDisable here, unlike Unity.
		set { bool was = _enabled; _enabled = value; if (!was && value && awoken && gameObject.activeInHierarchy) Host.call(this, "OnEnable"); }
	}
}

public class MonoBehaviour : Behaviour { }

public sealed class ExecuteInEditModeAttribute : Attribute { }
}
