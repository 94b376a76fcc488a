// Stand-in for Unity's UnityEngine: the vectors, rotations and rectangles that the game's scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			return Vector3.Lerp (a, b, t);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		// t is clamped to [0, 1].
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp (t, 0, 1);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		// The rotation that turns the z axis to the direction, keeping the y axis upward: yaw about y after pitch about x.
		public static Quaternion LookRotation (Vector3 forward)
		{
			double length = Math.Sqrt (forward.x * forward.x + forward.y * forward.y + forward.z * forward.z);
			// A zero vector gives identity here and nothing else, whereas Unity also logs that the
			// look rotation viewing vector is zero.
			if (length == 0)
				return identity;

			double yaw = Math.Atan2 (forward.x, forward.z) / 2;
			double pitch = -Math.Asin (forward.y / length) / 2;
			return new Quaternion ((float)(Math.Cos (yaw) * Math.Sin (pitch)), (float)(Math.Sin (yaw) * Math.Cos (pitch)),
				(float)(-Math.Sin (yaw) * Math.Sin (pitch)), (float)(Math.Cos (yaw) * Math.Cos (pitch)));
		}

		// Along the shorter way, normalized; t is clamped to [0, 1].
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
			Quaternion q = new Quaternion (a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
			float length = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
	}
}
