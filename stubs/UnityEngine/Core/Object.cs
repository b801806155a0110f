// Stand-in for Unity's UnityEngine.Object: name, instance id, Unity's null rules, Destroy/Instantiate/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each object gets an increasing id, and == treats a destroyed object as equal to null;
	/// destruction, cloning and searches are handed to Lifecycle, Cloner and SceneManager.
	/// </summary>
	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID;
		internal bool m_Destroyed;
		internal string m_Name = "";

		public Object() { m_InstanceID = ++s_NextId; }

		internal void AssignNewId() { m_InstanceID = ++s_NextId; m_Destroyed = false; }

		/// <summary>
		/// The name stays readable after destruction in this stub, while Unity throws when a
		/// destroyed object's name is read.
		/// </summary>
		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_InstanceID; }
		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && ReferenceEquals(o, null)) return false;
			return this == o;
		}

		public override string ToString() { return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool la = IsAlive(a), lb = IsAlive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Lifecycle.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, where it must be true
		/// before an asset can be destroyed.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Lifecycle.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { SceneManagement.SceneManager.MarkDontDestroy(target); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
		public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			foreach (Object o in Lifecycle.EnumerateObjects(type, includeInactive)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Lifecycle.EnumerateObjects(typeof(T), includeInactive)) list.Add((T)o);
			return list.ToArray();
		}
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Lifecycle.EnumerateObjects(type, false)).ToArray(); }
	}
}
