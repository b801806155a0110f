// Stand-in for Unity's UnityEngine.Random: a seeded xorshift128 generator (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			[SerializeField] internal int s0;
			[SerializeField] internal int s1;
			[SerializeField] internal int s2;
			[SerializeField] internal int s3;
		}

		static State s_State = Seeded(Environment.TickCount);

		static State Seeded(int seed)
		{
			var s = new State();
			s.s0 = seed;
			s.s1 = s.s0 * 1812433253 + 1;
			s.s2 = s.s1 * 1812433253 + 1;
			s.s3 = s.s2 * 1812433253 + 1;
			if ((s.s0 | s.s1 | s.s2 | s.s3) == 0) s.s3 = 1;
			return s;
		}

		public static void InitState(int seed) { s_State = Seeded(seed); }
		public static State state { get { return s_State; } set { s_State = value; } }

		static uint NextUInt()
		{
			uint t = (uint)s_State.s0;
			t ^= t << 11;
			t ^= t >> 8;
			s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
			uint w = (uint)s_State.s3;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			s_State.s3 = (int)w;
			return w;
		}

		public static float value { get { return (NextUInt() & 0x7FFFFF) / 8388607f; } }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(NextUInt() % (uint)((long)maxExclusive - minInclusive)));
			return (int)(minInclusive - (long)(NextUInt() % (uint)((long)minInclusive - maxExclusive)));
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
			}
		}
		public static Quaternion rotationUniform
		{
			get
			{
				float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
		public static Quaternion rotation { get { return rotationUniform; } }

		public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin = 1f, float alphaMax = 1f)
		{
			Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
			c.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return c;
		}
	}
}
