// Stand-in for Unity's UnityEngine.ScriptableObject: a data object; CreateInstance fills serialized defaults, then Awake/OnEnable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Tracks every instance weakly and builds instances in CreateInstance by reflection, filling
	/// serialized defaults and then calling Awake and OnEnable; a name that no loaded assembly
	/// resolves gives null without the warning Unity logs.
	/// </summary>
	public class ScriptableObject : Object
	{
		static readonly List<WeakReference<ScriptableObject>> s_All = new List<WeakReference<ScriptableObject>>();
		static int s_Prune = 64;
		internal bool m_Enabled;

		public ScriptableObject() { Track(this); }

		internal static void Track(ScriptableObject so)
		{
			if (s_All.Count >= s_Prune)
			{
				s_All.RemoveAll(w => !w.TryGetTarget(out ScriptableObject s) || s.m_Destroyed);
				s_Prune = System.Math.Max(64, s_All.Count * 2);
			}
			s_All.Add(new WeakReference<ScriptableObject>(so));
		}
		internal static List<ScriptableObject> Live()
		{
			List<ScriptableObject> l = new List<ScriptableObject>();
			foreach (WeakReference<ScriptableObject> w in s_All) if (w.TryGetTarget(out ScriptableObject s) && !s.m_Destroyed) l.Add(s);
			return l;
		}
		internal static void ResetAll()
		{
			foreach (ScriptableObject s in Live()) s.m_Destroyed = true;
			s_All.Clear();
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.InitSerialized(so);
			Wake(so);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal static void Wake(ScriptableObject so)
		{
			Lifecycle.Call(so, "Awake");
			if (so.m_Destroyed) return;
			so.m_Enabled = true;
			Lifecycle.Call(so, "OnEnable");
		}
	}
}
