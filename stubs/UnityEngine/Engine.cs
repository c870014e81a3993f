// Stand-in for the Unity engine: its static services and the frame that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>Physics is not simulated: contacts come from the host; these are the queries.</summary>
	public static class Physics {
		/// <summary>The nearest active collider whose box (position plus or minus half its scale) the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
			hit = default;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			foreach (var c in Colliders()) {
				Vector3 p = c.transform.position, s = c.transform.localScale;
				float[] lo = { p.x - s.x / 2, p.y - s.y / 2, p.z - s.z / 2 }, hi = { p.x + s.x / 2, p.y + s.y / 2, p.z + s.z / 2 };
				float near = 0, far = distance;
				for (int i = 0; i < 3; i++) {
					float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
					near = MathF.Max(near, MathF.Min(a, b));
					far = MathF.Min(far, MathF.Max(a, b));
				}
				if (near <= far) {
					hit.collider = c;
					distance = near;
				}
			}
			return hit.collider != null;
		}
		public static Collider[] OverlapSphere(Vector3 centre, float radius) => Colliders().Where(c => {
			var d = c.transform.position - centre;
			return d.x * d.x + d.y * d.y + d.z * d.z <= radius * radius;
		}).ToArray();
		static IEnumerable<Collider> Colliders() =>
			Engine.scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
	}

	/// <summary>Set by the host for one frame.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static KeyCode? pressed;
		public static bool clicked;
		public static bool GetKey(KeyCode key) => pressed == key;
		public static bool GetKeyDown(KeyCode key) => pressed == key;
		public static bool GetMouseButtonDown(int button) => button == 0 && clicked;
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Time {
		/// <summary>Game time: it runs at timeScale times real time.</summary>
		public static float time, timeScale = 1;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>Kept in memory for the whole run; a missing key reads 0.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static float GetFloat(string key) => prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Resources {
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string name) => assets.GetValueOrDefault(name);
		/// <summary>Registers an asset for the host; a prefab is kept out of the scene.</summary>
		public static void Add(string name, Object asset) {
			(asset as GameObject)?.Remove();
			assets[name] = asset;
		}
	}

	public static class Application {
		public static void LoadLevel(int level) => Engine.level = level;
		public static void Quit() => Engine.quit = true;
	}

	/// <summary>The engine's frame, driven by the host one call at a time.</summary>
	public static class Engine {
		class Routine { public MonoBehaviour owner; public IEnumerator steps; public float due; }
		const float step = 0.02f;
		static float fixedTime;
		static List<(float due, GameObject owner, Action act)> timers = new List<(float, GameObject, Action)>();
		static List<Routine> routines = new List<Routine>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static int? level;
		public static List<GameObject> scene = new List<GameObject>();
		/// <summary>The host's builder of level n, run when a level is loaded.</summary>
		public static Action<int> build;
		public static bool quit;

		internal static void Later(GameObject owner, float t, Action act) => timers.Add((Time.time + t, owner, act));
		internal static void Run(MonoBehaviour owner, IEnumerator steps) => Advance(new Routine { owner = owner, steps = steps });
		static void Advance(Routine r) {
			routines.Remove(r);
			if (!r.steps.MoveNext()) return;
			r.due = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
			routines.Add(r);
		}
		static void Each(string method, Func<MonoBehaviour, bool> ready) {
			foreach (var b in scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (b.gameObject.activeInHierarchy && ready(b)) b.Call(method, null);
		}

		/// <summary>One frame of 0.02 s of real time.</summary>
		public static void Frame() {
			Time.time += step * Time.timeScale;
			Each("Start", b => !b.started && (b.started = true));
			Each("Update", b => b.started);
			for (; fixedTime + step <= Time.time; fixedTime += step) Each("FixedUpdate", b => b.started);
			foreach (var t in timers.Where(t => t.due <= Time.time).ToList()) {
				timers.Remove(t);
				if (scene.Contains(t.owner)) t.act();
			}
			foreach (var r in routines.Where(r => r.due <= Time.time).ToList())
				if (scene.Contains(r.owner.gameObject)) Advance(r); else routines.Remove(r);
			foreach (var o in doomed) {
				o.transform.parent = null;
				o.gone = true;
				o.Remove();
			}
			doomed.Clear();
			if (level is int n) {
				level = null;
				scene.Clear();
				timers.Clear();
				routines.Clear();
				build(n);
			}
			Input.pressed = null;
			Input.clicked = false;
		}
	}
}
