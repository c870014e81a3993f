// Stand-in for the Unity engine: objects, their components and the scene they live in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int count;
		readonly int id = ++count;
		public string name;
		public int GetInstanceID() => id;
		/// <summary>Like the engine's, a destroyed object compares equal to null.</summary>
		internal virtual bool destroyed => false;
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;

		/// <summary>Copies a prefab or scene object, with its children, into the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject is accepted here and the rotation is ignored, while Unity clones
			// any Object and applies the rotation.
			var copy = ((GameObject)original).Copy(null);
			copy.name += "(Clone)";
			copy.transform.position = position;
			return copy;
		}
		/// <summary>
		/// Only GameObjects can be destroyed here; Unity's Destroy also removes a single component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
		public static void Destroy(Object obj, float t) => Engine.Later((GameObject)obj, t, () => Destroy(obj));
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;
		internal bool gone;
		internal override bool destroyed => gone || transform.parent is Transform p && p.gameObject.destroyed;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public GUIText guiText => GetComponent<GUIText>();
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// A message that no component handles is dropped silently here, while Unity's SendMessage
		/// reports an error for a missing receiver by default.
		/// </summary>
		public void SendMessage(string method, object arg) {
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(method, arg);
		}
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

		internal GameObject Copy(Transform parent) {
			var copy = new GameObject(name) { tag = tag, active = active };
			copy.transform.parent = parent;
			copy.transform.local = transform.local;
			copy.transform.localScale = transform.localScale;
			foreach (var c in components.Where(c => c != transform)) copy.components.Add(c.Clone(copy));
			foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
			return copy;
		}
		/// <summary>Takes the object and its children out of the scene.</summary>
		internal void Remove() {
			Engine.scene.Remove(this);
			foreach (Transform child in transform) child.gameObject.Remove();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public GUIText guiText => GetComponent<GUIText>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public string tag { get => destroyed ? throw new MissingReferenceException(GetType().Name + " has been destroyed") : gameObject.tag; set => gameObject.tag = value; }
		internal override bool destroyed => gameObject.destroyed;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal virtual Component Clone(GameObject owner) {
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	/// <summary>Position is world space: the parent's position plus the object's own offset.</summary>
	public class Transform : Component, IEnumerable {
		internal Vector3 local;
		List<Transform> children = new List<Transform>();
		Transform up;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 position {
			// Only the parent's position is added here, with none of the parent rotation or scale
			// that Unity applies.
			get => up is null ? local : up.position + local;
			set => local = up is null ? value : value - up.position;
		}
		public Transform parent {
			get => up;
			set { up?.children.Remove(this); up = value; value?.children.Add(this); }
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	/// <summary>Thrown on use of an object that was destroyed.</summary>
	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
		public void Invoke(string method, float time) => Engine.Later(gameObject, time, () => Call(method, null));
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
		internal void Call(string method, object arg) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Like the engine, a script's exception is logged and the frame goes on.
			try { m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
			catch (Exception e) { Console.WriteLine(e.Message); }
		}
	}

	public class Renderer : Component {
		public Material material = new Material();
		internal override Component Clone(GameObject owner) {
			var r = (Renderer)base.Clone(owner);
			r.material = material.Clone();
			return r;
		}
	}

	public class Material : Object {
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = new Color(1, 1, 1, 1);
		public Shader shader = Shader.Find("Diffuse");
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
		public void SetTexture(string name, Texture texture) => textures[name] = texture;
		internal Material Clone() {
			var m = (Material)MemberwiseClone();
			m.textures = new Dictionary<string, Texture>(textures);
			return m;
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Shader : Object {
		static Dictionary<string, Shader> all = new Dictionary<string, Shader>();
		public static Shader Find(string name) => all.TryGetValue(name, out var s) ? s : all[name] = new Shader { name = name };
	}

	/// <summary>A text drawn at its viewport position plus pixelOffset, fontSize high, half fontSize wide a character.</summary>
	public class GUIText : Component {
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
		public bool HitTest(Vector3 point) {
			float x = transform.position.x * Screen.width + pixelOffset.x, y = transform.position.y * Screen.height + pixelOffset.y;
			return point.x >= x && point.x <= x + fontSize / 2f * text.Length && point.y >= y && point.y <= y + fontSize;
		}
	}

	public class AudioClip : Object { }

	/// <summary>Stands in for the sound device: a played clip is a line on standard output.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public void PlayOneShot(AudioClip clip, float volume) => Console.WriteLine($"sound {clip?.name} at volume {volume}");
	}

	public class Rigidbody : Component {
		internal Vector3 angularVelocity;
		public Vector3 velocity;
		/// <summary>
		/// Torque only adds to a field here; nothing rotates the body, unlike Unity's physics.
		/// </summary>
		public void AddTorque(float x, float y, float z) => angularVelocity += new Vector3(x, y, z);
	}

	public class Collider : Component { }

	public class Collision {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	/// <summary>A pinhole camera at its transform, looking along +z, with a 60 degree vertical field of view.</summary>
	public class Camera : Component {
		static float tan => MathF.Tan(MathF.PI / 6);
		static float aspect => (float)Screen.width / Screen.height;
		/// <summary>
		/// The first active object with a Camera is taken whatever its tag, while Unity's
		/// Camera.main looks for the MainCamera tag.
		/// </summary>
		public static Camera main => Engine.scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + new Vector3((v.x - 0.5f) * 2 * tan * aspect * v.z, (v.y - 0.5f) * 2 * tan * v.z, v.z);
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var d = p - transform.position;
			return new Vector3((d.x / d.z / (2 * tan * aspect) + 0.5f) * Screen.width, (d.y / d.z / (2 * tan) + 0.5f) * Screen.height, d.z);
		}
		public Ray ScreenPointToRay(Vector3 p) =>
			new Ray(transform.position, ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, 1)) - transform.position);
	}
}
