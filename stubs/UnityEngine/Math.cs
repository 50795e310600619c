// Stands in for the Unity engine, which these machines lack: its vectors and value types, with
// only the members that src/ and the example call.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => (float) System.Math.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 0 ? this / magnitude : zero;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float) System.Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public struct Quaternion
	{
		/// <summary>
		/// Here identity is a fieldless default value, so it carries no rotation, unlike Unity,
		/// whose identity is the quaternion (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	/// <summary>A box; Contains and Intersects look at x and y only, as 2D physics and the camera's view do.</summary>
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;

		public bool Contains(Vector3 point) => min.x <= point.x && point.x <= max.x && min.y <= point.y && point.y <= max.y;
		public bool Intersects(Bounds other) => min.x <= other.max.x && other.min.x <= max.x && min.y <= other.max.y && other.min.y <= max.y;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public static class Mathf
	{
		/// <summary>Eases from one value to the other; t is clamped to 0..1.</summary>
		public static float SmoothStep(float from, float to, float t)
		{
			t = System.Math.Clamp(t, 0, 1);
			t = t * t * (3 - 2 * t);
			return from + (to - from) * t;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Range passes its bounds to System.Random.Next, which throws when min is above max;
		/// Unity's Random.Range does not throw on such a range.
		/// </summary>
		static readonly System.Random generator = new System.Random();

		/// <summary>From min up to, not including, max.</summary>
		public static int Range(int min, int max) => generator.Next(min, max);
	}
}
