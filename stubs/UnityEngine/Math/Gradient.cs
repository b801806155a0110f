// Stand-in for Unity's UnityEngine.Gradient and its keys: colour and alpha keys evaluated by linear blend (or fixed steps).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps colour keys and alpha keys as separate time-sorted copies and samples them
	/// independently, so Evaluate takes RGB from one set and alpha from the other and holds the
	/// first or last key outside their range.
	/// </summary>
	public enum GradientMode
	{
		Blend = 0,
		Fixed = 1
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		[SerializeField] GradientMode m_Mode = GradientMode.Blend;

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = Sorted(value, k => k.time); }
		}
		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = Sorted(value, k => k.time); }
		}
		public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			var a = keys == null ? new T[0] : (T[])keys.Clone();
			Array.Sort(a, (x, y) => time(x).CompareTo(time(y)));
			return a;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (m_ColorKeys.Length > 0)
			{
				Vector4 v = Sample(m_ColorKeys, k => k.time, k => k.color, time);
				c = new Color(v.x, v.y, v.z, 1f);
			}
			if (m_AlphaKeys.Length > 0) c.a = Sample(m_AlphaKeys, k => k.time, k => new Vector4(k.alpha, 0f, 0f, 0f), time).x;
			return c;
		}
		Vector4 Sample<T>(T[] keys, Func<T, float> t, Func<T, Vector4> v, float time)
		{
			if (time <= t(keys[0])) return v(keys[0]);
			for (int i = 1; i < keys.Length; i++)
			{
				float t1 = t(keys[i]);
				if (time > t1) continue;
				if (m_Mode == GradientMode.Fixed) return v(keys[i]);
				float t0 = t(keys[i - 1]);
				float u = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
				return Vector4.Lerp(v(keys[i - 1]), v(keys[i]), u);
			}
			return v(keys[keys.Length - 1]);
		}
	}
}
