// Stand-in for Unity's UnityEngine.AnimationCurve, Keyframe and WrapMode: Hermite curve evaluation from key tangents.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Evaluates each span between neighbouring time-sorted keys as a cubic Hermite segment built
	/// from the key tangents. Loop and PingPong fold out-of-range times back into the key span, and
	/// every other wrap mode holds the end values. Keys carry no tangent weights, so Unity's
	/// weighted tangent mode is not modelled here.
	/// </summary>
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	[Serializable]
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;
		[SerializeField] float m_InTangent;
		[SerializeField] float m_OutTangent;

		public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve;
		[SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
		[SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

		public AnimationCurve() { m_Curve = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
			set
			{
				m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}
		public Keyframe this[int index] { get { return m_Curve[index]; } }
		public int length { get { return m_Curve.Length; } }
		public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
		public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < m_Curve.Length; i++) if (m_Curve[i].time == key.time) return -1;
			var list = new System.Collections.Generic.List<Keyframe>(m_Curve) { key };
			keys = list.ToArray();
			return Array.FindIndex(m_Curve, k => k.time == key.time);
		}
		public void RemoveKey(int index)
		{
			var list = new System.Collections.Generic.List<Keyframe>(m_Curve);
			list.RemoveAt(index);
			m_Curve = list.ToArray();
		}

		public float Evaluate(float time)
		{
			int n = m_Curve.Length;
			if (n == 0) return 0f;
			if (n == 1) return m_Curve[0].value;
			float start = m_Curve[0].time, end = m_Curve[n - 1].time, span = end - start;
			if (time < start) time = Wrap(time, start, span, m_PreInfinity);
			else if (time > end) time = Wrap(time, start, span, m_PostInfinity);
			if (time <= start) return m_Curve[0].value;
			if (time >= end) return m_Curve[n - 1].value;
			int i = 1;
			while (i < n - 1 && m_Curve[i].time < time) i++;
			Keyframe k0 = m_Curve[i - 1], k1 = m_Curve[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float u = (time - k0.time) / dt, u2 = u * u, u3 = u2 * u;
			float h00 = 2f * u3 - 3f * u2 + 1f, h10 = u3 - 2f * u2 + u, h01 = -2f * u3 + 3f * u2, h11 = u3 - u2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
		static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
			return time;
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
