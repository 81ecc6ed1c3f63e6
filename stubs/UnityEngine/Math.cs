// Stand-in for the Unity engine: the vector, rotation, rectangle, colour and maths types that the
// game's scripts use, written from their calls.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		internal Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized { get { Vector3 v = this; v.Normalize(); return v; } }

		public void Normalize()
		{
			float fLength = System.MathF.Sqrt(sqrMagnitude);
			this = fLength > 1e-5f ? this * (1f / fLength) : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		internal static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float fAngle, Vector3 vAxis)
		{
			vAxis.Normalize();
			float fHalf = fAngle * System.MathF.PI / 360f;
			float fSin = System.MathF.Sin(fHalf);
			return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, System.MathF.Cos(fHalf));
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 vAxis = new Vector3(q.x, q.y, q.z);
			Vector3 vT = Vector3.Cross(vAxis, v) * 2f;
			return v + vT * q.w + Vector3.Cross(vAxis, vT);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float xMax { get { return x + width; } }
		public float yMin { get { return y; } }
		public float yMax { get { return y + height; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }

		/// <summary>
		/// t is clamped to 0..1.
		/// </summary>
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Mathf
	{
		/// <summary>
		/// Below min gives min, else above max gives max: with min above max, min wins.
		/// </summary>
		public static float Clamp(float fValue, float fMin, float fMax)
		{
			if (fValue < fMin) {
				return fMin;
			}
			return fValue > fMax ? fMax : fValue;
		}

		public static float Abs(float f) { return System.MathF.Abs(f); }

		public static float Sin(float f) { return System.MathF.Sin(f); }

		public static float Cos(float f) { return System.MathF.Cos(f); }
	}
}
