// Stand-in for Unity's native object lifecycle: adding components, Awake/OnEnable/OnDisable/OnDestroy, messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static int s_Defer;
		static readonly List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly HashSet<string> s_NoCoroutine = new HashSet<string> { "Awake", "OnEnable", "OnDisable", "OnDestroy", "Update", "LateUpdate", "FixedUpdate" };

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (go.m_Destroyed) return null;
			if (type == typeof(Transform)) return go.m_Transform;
			if (type == typeof(RectTransform)) return MakeRect(go);
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), false))
					foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
			// Only RequireComponent is honoured here, so a second component of a type marked
			// DisallowMultipleComponent is still added, which Unity refuses.
			Component c = Create(go, type);
			if (c == null) return null;
			Cloner.InitSerialized(c);
			if (c is MonoBehaviour mb && go.activeInHierarchy && s_Defer == 0) Activate(mb);
			return c;
		}

		internal static Component Create(GameObject go, Type type)
		{
			GameObject prev = Component.s_Constructing;
			Component.s_Constructing = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			finally { Component.s_Constructing = prev; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			return c;
		}

		static RectTransform MakeRect(GameObject go)
		{
			Transform old = go.m_Transform;
			if (old is RectTransform r0) return r0;
			RectTransform r = new RectTransform();
			r.m_GameObject = go;
			r.m_LocalPosition = old.m_LocalPosition; r.m_LocalRotation = old.m_LocalRotation; r.m_LocalScale = old.m_LocalScale;
			r.m_Parent = old.m_Parent;
			foreach (Transform ch in old.m_Children) { ch.m_Parent = r; r.m_Children.Add(ch); }
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
			go.m_Components[0] = r;
			go.m_Transform = r;
			old.m_Destroyed = true;
			return r;
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (b.m_Destroyed || s_Defer > 0) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
				if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			}
			if (b.m_Enabled && !b.m_Notified)
			{
				b.m_Notified = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b)
		{
			if (!b.m_Notified) return;
			b.m_Notified = false;
			Call(b, "OnDisable");
		}

		internal static void ActivateTree(GameObject go)
		{
			if (s_Defer > 0 || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb) Activate(mb);
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) ActivateTree(ch.m_GameObject);
		}

		internal static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { Deactivate(mb); Coroutines.StopAll(mb); }
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) DeactivateTree(ch.m_GameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || s_Defer > 0 || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) Activate(mb); else Deactivate(mb);
		}

		// After a scene builder ran: Awake/OnEnable every active behaviour still waiting, in hierarchy order.
		internal static void ActivatePending()
		{
			foreach (GameObject root in SceneManager.AllRoots()) ActivateTree(root);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!Object.IsAlive(obj)) return;
			s_PendingDestroy.Add((obj, Time.time + t));
		}

		internal static void RunPendingDestroys()
		{
			if (s_PendingDestroy.Count > 0)
			{
				List<(Object obj, float due)> now = new List<(Object, float)>();
				s_PendingDestroy.RemoveAll(p => { if (p.due <= Time.time) { now.Add(p); return true; } return false; });
				foreach ((Object obj, float due) p in now) DestroyNow(p.obj);
			}
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Deactivate(mb);
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else if (obj is ScriptableObject so)
			{
				if (so.m_Enabled) { so.m_Enabled = false; Call(so, "OnDisable"); }
				Call(so, "OnDestroy");
				so.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) DeactivateTree(go);
			CallDestroy(go);
			Transform t = go.m_Transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			else SceneManager.RemoveRoot(go);
			MarkDestroyed(go);
		}

		static void CallDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) CallDestroy(ch.m_GameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform ch in go.m_Transform.m_Children) MarkDestroyed(ch.m_GameObject);
		}

		static void Forget(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			Invokes.Cancel(mb, null);
		}

		// Every live object of a type, in hierarchy order (GameObjects and components), then ScriptableObjects.
		internal static List<Object> EnumerateObjects(Type type, bool includeInactive)
		{
			List<Object> list = new List<Object>();
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject root in SceneManager.AllRoots()) Walk(root, type, wantGo, includeInactive, list);
			if (!type.IsAssignableFrom(typeof(ScriptableObject)) && !typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsInterface) return list;
			foreach (ScriptableObject so in ScriptableObject.Live()) if (type.IsInstanceOfType(so)) list.Add(so);
			return list;
		}

		static void Walk(GameObject go, Type type, bool wantGo, bool includeInactive, List<Object> list)
		{
			if (!includeInactive && !go.m_ActiveSelf) return;
			if (wantGo) list.Add(go);
			foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
			foreach (Transform ch in go.m_Transform.m_Children) Walk(ch.m_GameObject, type, wantGo, includeInactive, list);
		}

		// Messages: methods found by name on the script's class and its bases, any access.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => SameSignature(x, m))) l.Add(m);
			found = l.ToArray();
			s_Methods[(type, name)] = found;
			return found;
		}
		static bool SameSignature(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		internal static bool HasMethod(Object target, string name)
		{
			foreach (MethodInfo m in Methods(target.GetType(), name)) if (m.GetParameters().Length == 0) return true;
			return false;
		}

		// Calls a parameterless message; exceptions are logged like Unity and the loop goes on.
		internal static void Call(Object target, string name)
		{
			foreach (MethodInfo m in Methods(target.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(target, m, null, name); return; }
		}

		internal static object CallByName(MonoBehaviour target, string name, object arg, bool forCoroutine)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			MethodInfo m = Pick(ms, arg);
			if (m == null)
			{
				if (forCoroutine) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				else Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			if (forCoroutine) return Raw(target, m, arg);
			Invoke(target, m, arg, name);
			return null;
		}

		static MethodInfo Pick(MethodInfo[] ms, object arg)
		{
			MethodInfo zero = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; continue; }
				Type pt = ps[0].ParameterType;
				if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
			}
			return zero;
		}

		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				MethodInfo m = Pick(Methods(mb.GetType(), name), arg);
				if (m == null) continue;
				any = true;
				Invoke(mb, m, arg, name);
			}
			return any;
		}

		static object Raw(Object target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (Exception e) { Debug.LogException(e, target); }
			return null;
		}

		static void Invoke(Object target, MethodInfo m, object arg, string name)
		{
			object r = Raw(target, m, arg);
			if (r is IEnumerator e && target is MonoBehaviour mb && !s_NoCoroutine.Contains(name)) Coroutines.Start(mb, e, null);
		}

		internal static void Reset()
		{
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
			s_Defer = 0;
		}
	}
}
