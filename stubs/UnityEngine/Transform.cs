// Stand-in for the Unity engine: Transform with real TRS maths through the parent chain.
using System.Collections.Generic;

namespace UnityEngine {

public sealed class Transform : Component {
	internal Transform parent_ref;
	internal List<Transform> children = new List<Transform>();
	Vector3 lp, ls = Vector3.one;
	Quaternion lr = Quaternion.identity;
	public Vector3 localPosition { get => lp; set => lp = value; }
	public Quaternion localRotation { get => lr; set => lr = value.fix; }
	public Vector3 localScale { get => ls; set => ls = value; }
	public Vector3 position {
		get => parent_ref == null ? lp : parent_ref.TransformPoint(lp);
		set => lp = parent_ref == null ? value : parent_ref.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => parent_ref == null ? lr : parent_ref.rotation * lr;
		set => lr = parent_ref == null ? value.fix : Quaternion.Inverse(parent_ref.rotation) * value;
	}
	/// <summary>
	/// Scales multiply component by component up the chain and ignore rotation, so under a rotated
	/// parent with unequal axes this can differ from Unity's lossyScale.
	/// </summary>
	public Vector3 lossyScale => parent_ref == null ? ls : Vector3.Scale(parent_ref.lossyScale, ls);
	public Vector3 TransformPoint(Vector3 p) {
		Vector3 v = lp + lr * Vector3.Scale(ls, p);
		return parent_ref == null ? v : parent_ref.TransformPoint(v);
	}
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (parent_ref != null) p = parent_ref.InverseTransformPoint(p);
		return div(Quaternion.Inverse(lr) * (p - lp), ls);
	}
	static float div(float a, float b) => b == 0 ? 0 : a / b;
	static Vector3 div(Vector3 a, Vector3 b) => new Vector3(div(a.x, b.x), div(a.y, b.y), div(a.z, b.z));
	// setting the parent keeps the world position, rotation and scale
	public Transform parent {
		get => parent_ref;
		set {
			Vector3 p = position, s = lossyScale; Quaternion r = rotation;
			parent_raw(value);
			position = p; rotation = r; ls = value == null ? s : div(s, value.lossyScale);
		}
	}
	internal void parent_raw(Transform t) { parent_ref?.children.Remove(this); parent_ref = t; t?.children.Add(this); }
	public int childCount => children.Count;
	public Transform GetChild(int i) => children[i];
	public Transform Find(string path) {
		Transform t = this;
		foreach (var n in path.Split('/')) {
			Transform f = null;
			foreach (var c in t.children) if (c.name == n && !c.destroyed) { f = c; break; }
			if ((t = f) == null) return null;
		}
		return t;
	}
	public Transform FindChild(string path) => Find(path);
}
}
