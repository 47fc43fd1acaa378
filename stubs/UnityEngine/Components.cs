// Stand-in for the Unity engine: camera, rendering, audio, particles and physics components (data holders; nothing renders or simulates).
using System;

namespace UnityEngine {

public sealed class Camera : Behaviour {
	public float orthographicSize = 5;
	public float aspect => (float)Screen.width / Screen.height;
	public static Camera main {
		// Unity returns the first enabled camera tagged MainCamera; here any enabled camera on an
		// active, non-prefab object will do, the first in the host's list.
		get { foreach (var c in Host.components) if (c is Camera cam && cam.enabled && !cam.destroyed && !cam.gameObject.prefab && cam.gameObject.activeInHierarchy) return cam; return null; }
	}
	// orthographic, looking along the camera's forward axis
	public Vector3 ScreenToWorldPoint(Vector3 s) =>
		transform.position + transform.rotation * new Vector3((s.x / Screen.width * 2 - 1) * orthographicSize * aspect, (s.y / Screen.height * 2 - 1) * orthographicSize, s.z);
	public Vector3 WorldToScreenPoint(Vector3 w) {
		Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
		return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
	}
}

public class Texture : Object {
	public int width = 64, height = 64;
}
public sealed class Texture2D : Texture {
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
	/// <summary>
	/// Every pixel reads as transparent black in this stub, unlike Unity, which returns the
	/// texture's colour at x, y.
	/// </summary>
	public Color GetPixel(int x, int y) => new Color(0, 0, 0, 0);
}

public sealed class Material : Object {
	public Color color = Color.white;
	public Texture mainTexture;
	public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
	public Material() { }
	public Material(Material source) { color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; name = source.name; }
}

public class Renderer : Component {
	public bool enabled = true, castShadows = true, receiveShadows = true;
	Material[] shared = new Material[0];
	bool instanced;
	internal override void cloned() { instanced = false; }
	public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instanced = false; } }
	// the renderer's own copy of its material, made on first use
	public Material material {
		get {
			if (!instanced) { var m = sharedMaterial; sharedMaterial = m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" }; instanced = true; }
			return shared[0];
		}
		set => sharedMaterial = value;
	}
	public Material[] materials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
}
public sealed class MeshRenderer : Renderer { }

public sealed class TextMesh : Component {
	public string text = "";
	public Color color = Color.white;
}

public sealed class AudioClip : Object { }
public sealed class AudioSource : Behaviour {
	public float volume = 1;
	public AudioClip clip;
	public bool loop, isPlaying;
	public void Play() { isPlaying = true; }
	public void Stop() { isPlaying = false; }
	public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
}

public sealed class ParticleSystem : Component {
	public bool isPlaying;
	public void Play() { isPlaying = true; }
	public void Stop() { isPlaying = false; }
	public void Clear() { }
}

public sealed class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public Vector2[] uv = new Vector2[0];
	public int[] triangles = new int[0];
	public Color[] colors = new Color[0];
	/// <summary>
	/// These do nothing here; Unity recomputes the normals and bounds from the vertices and
	/// triangles.
	/// </summary>
	public void RecalculateNormals() { }
	public void RecalculateBounds() { }
	public void Optimize() { }
}
public sealed class MeshFilter : Component {
	public Mesh mesh;
	public Mesh sharedMesh { get => mesh; set => mesh = value; }
}

public class Collider : Component { public bool enabled = true; }
public sealed class MeshCollider : Collider { public Mesh sharedMesh; }
public sealed class BoxCollider2D : Behaviour { public Vector2 size = Vector2.one, offset; }

[Flags] public enum RigidbodyConstraints {
	None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
	FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
}
public sealed class Rigidbody : Component {
	public Vector3 velocity;
	public RigidbodyConstraints constraints;
}
public sealed class Rigidbody2D : Component {
	public Vector2 velocity;
	public float angularVelocity;
}
public sealed class CharacterJoint : Component {
	public Rigidbody connectedBody;
	public float breakForce = float.PositiveInfinity;
	public Vector3 anchor, connectedAnchor;
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}
public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
	public Vector2 textureCoord2;
}
// no physics runs: rays hit nothing
public static class Physics {
	public static RaycastHit[] RaycastAll(Ray ray, float distance) => new RaycastHit[0];
}
}
