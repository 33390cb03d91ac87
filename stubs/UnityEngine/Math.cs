// Stand-in for the Unity engine's vectors, quaternions, colours, rects, bounds, Mathf and Random (plain, no drawing/physics/sound output).

namespace UnityEngine
{
	public partial struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }

		public Vector2 normalized
		{
			get
			{
				Vector2 result = this;
				result.Normalize();
				return result;
			}
		}

		public void Normalize()
		{
			float mag = magnitude;
			if (mag > 1E-05f)
				this = this / mag;
			else
				this = zero;
		}

		public static float Dot(Vector2 lhs, Vector2 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y;
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return (a - b).magnitude;
		}

		public static float SqrMagnitude(Vector2 a)
		{
			return a.x * a.x + a.y * a.y;
		}

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			Vector2 delta = target - current;
			float mag = delta.magnitude;
			if (mag <= maxDistanceDelta || mag == 0f)
				return target;
			return current + delta / mag * maxDistanceDelta;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { return SqrMagnitude(lhs - rhs) < 9.99999944E-11f; }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other)
		{
			if (!(other is Vector2))
				return false;
			Vector2 v = (Vector2)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1})", x, y);
		}
	}

	public partial struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public float this[int index]
		{
			get
			{
				if (index == 0)
					return x;
				if (index == 1)
					return y;
				if (index == 2)
					return z;
				throw new System.IndexOutOfRangeException("Invalid Vector3 index!");
			}
			set
			{
				if (index == 0)
					x = value;
				else if (index == 1)
					y = value;
				else if (index == 2)
					z = value;
				else
					throw new System.IndexOutOfRangeException("Invalid Vector3 index!");
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				Vector3 result = this;
				result.Normalize();
				return result;
			}
		}

		public void Normalize()
		{
			float mag = magnitude;
			if (mag > 1E-05f)
				this = this / mag;
			else
				this = zero;
		}

		public static float Dot(Vector3 lhs, Vector3 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static float SqrMagnitude(Vector3 a)
		{
			return a.x * a.x + a.y * a.y + a.z * a.z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return SqrMagnitude(lhs - rhs) < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3))
				return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public partial struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public partial struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Unity's order: rotate about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f;
			float hy = y * Mathf.Deg2Rad * 0.5f;
			float hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion(Mathf.Sin(hx), 0f, 0f, Mathf.Cos(hx));
			Quaternion qy = new Quaternion(0f, Mathf.Sin(hy), 0f, Mathf.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, Mathf.Sin(hz), Mathf.Cos(hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Rows of the rotation matrix that the z-x-y angles are read from.
				float m02 = 2f * (x * z + w * y);
				float m00 = 1f - 2f * (y * y + z * z);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float m12 = 2f * (y * z - w * x);
				float m20 = 2f * (x * z - w * y);
				float m22 = 1f - 2f * (x * x + y * y);
				float ex;
				float ey;
				float ez;
				if (m12 < -0.99999f || m12 > 0.99999f)
				{
					ex = m12 < 0f ? 90f : -90f;
					ey = Mathf.Atan2(-m20, m00) * Mathf.Rad2Deg;
					ez = 0f;
				}
				else
				{
					ex = Mathf.Asin(-m12) * Mathf.Rad2Deg;
					ey = Mathf.Atan2(m02, m22) * Mathf.Rad2Deg;
					ez = Mathf.Atan2(m10, m11) * Mathf.Rad2Deg;
				}
				return new Vector3(Mathf.Repeat(ex, 360f), Mathf.Repeat(ey, 360f), Mathf.Repeat(ez, 360f));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Cross(q, point) * 2f;
			return point + t * rotation.w + Vector3.Cross(q, t);
		}
	}

	public static partial class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Asin(float f) { return (float)System.Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>
		/// The shortest signed turn from current to target, in degrees between -180 and 180.
		/// </summary>
		public static float DeltaAngle(float current, float target)
		{
			// This stub wraps with %, so a difference of exactly -180 or -540 degrees stays -180
			// (current 180, target 0 gives -180). Unity wraps with Repeat first and gives 180
			// there. At other differences the two agree.
			float delta = (target - current) % 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			return delta;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}
	}

	public static partial class Random
	{
		// Replace to seed: every Range call draws from this generator.
		public static System.Random sGenerator = new System.Random();

		// Both ends included, as Unity's float Range.
		public static float Range(float min, float max)
		{
			// Numbers come from System.Random, so a given seed yields a different sequence from
			// the one Unity's own generator gives.
			double t = sGenerator.Next(0x1000001) / (double)0x1000000;
			return min + (max - min) * (float)t;
		}

		// The maximum is excluded, as Unity's int Range.
		public static int Range(int min, int max)
		{
			// With max below min, this stub always returns min. Unity instead draws from just
			// above max up to min. When max equals min, both return min.
			if (max <= min)
				return min;
			return sGenerator.Next(min, max);
		}
	}

	public partial struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static bool operator ==(Color lhs, Color rhs)
		{
			float dr = lhs.r - rhs.r;
			float dg = lhs.g - rhs.g;
			float db = lhs.b - rhs.b;
			float da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}

		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Color))
				return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public partial struct Rect
	{
		private float mX;
		private float mY;
		private float mWidth;
		private float mHeight;

		public Rect(float x, float y, float width, float height)
		{
			mX = x;
			mY = y;
			mWidth = width;
			mHeight = height;
		}

		public float x { get { return mX; } set { mX = value; } }
		public float y { get { return mY; } set { mY = value; } }
		public float width { get { return mWidth; } set { mWidth = value; } }
		public float height { get { return mHeight; } set { mHeight = value; } }

		public float xMin
		{
			get { return mX; }
			set { float oldMax = xMax; mX = value; mWidth = oldMax - mX; }
		}

		public float yMin
		{
			get { return mY; }
			set { float oldMax = yMax; mY = value; mHeight = oldMax - mY; }
		}

		public float xMax
		{
			get { return mWidth + mX; }
			set { mWidth = value - mX; }
		}

		public float yMax
		{
			get { return mHeight + mY; }
			set { mHeight = value - mY; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	public partial struct Bounds
	{
		private Vector3 mCenter;
		private Vector3 mExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			mCenter = center;
			mExtents = size * 0.5f;
		}

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			mExtents = (max - min) * 0.5f;
			mCenter = min + mExtents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			Vector3 otherLo = bounds.min;
			Vector3 otherHi = bounds.max;
			return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
		}

		// Slab test; distance is where the ray enters the box (negative when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 origin = ray.origin;
			Vector3 direction = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			float tNear = float.NegativeInfinity;
			float tFar = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(direction[i]) < 1E-08f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
						return false;
				}
				else
				{
					float t1 = (lo[i] - origin[i]) / direction[i];
					float t2 = (hi[i] - origin[i]) / direction[i];
					if (t1 > t2)
					{
						float swap = t1;
						t1 = t2;
						t2 = swap;
					}
					if (t1 > tNear)
						tNear = t1;
					if (t2 < tFar)
						tFar = t2;
					if (tNear > tFar)
						return false;
				}
			}
			if (tFar < 0f)
				return false;
			distance = tNear;
			return true;
		}
	}
}
