// Stand-in for the Unity engine: the plain value types that the game's scripts use.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public override string ToString() => $"({x}, {y})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };
		/// <summary>Rotates about z, then x, then y, by angles in degrees.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			float cx = MathF.Cos(x * MathF.PI / 360), sx = MathF.Sin(x * MathF.PI / 360);
			float cy = MathF.Cos(y * MathF.PI / 360), sy = MathF.Sin(y * MathF.PI / 360);
			float cz = MathF.Cos(z * MathF.PI / 360), sz = MathF.Sin(z * MathF.PI / 360);
			return new Quaternion { w = cy * cx * cz + sy * sx * sz, x = cy * sx * cz + sy * cx * sz,
				y = sy * cx * cz - cy * sx * sz, z = cy * cx * sz - sy * sx * cz };
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) {
			float n = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			this.origin = origin;
			this.direction = new Vector3(direction.x / n, direction.y / n, direction.z / n);
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Only two keys exist here, so Enum.Parse in the host's key command throws for any other name,
	/// unlike Unity's full KeyCode.
	/// </summary>
	public enum KeyCode { W, Escape }
}
