// Stand-in for Unity's serializer as Instantiate and object creation use it: serialized fields, default instances, hierarchy copies.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
		static readonly HashSet<Type> s_Core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };

		// Fields copied for a type: the game's serialized fields (public or [SerializeField], not [NonSerialized], of a serializable
		// type); for the engine stand-in's own classes every instance field not [NonSerialized] (they hold what Unity keeps natively).
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = type; t != null && !s_Core.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
					if (t.Assembly == s_Engine) { if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f); continue; }
					if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
					l.Add(f);
				}
			found = l.ToArray();
			s_Fields[type] = found;
			return found;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (IsList(t)) return Element(t.GetGenericArguments()[0]);
			return Composite(t);
		}
		static bool Element(Type t) { return !t.IsArray && !IsList(t) && Serializable(t); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool Composite(Type t)
		{
			if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			if (t.Assembly == s_Engine) return t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// On creation: null serialized fields of serializable class, List or array type get an empty instance, recursively.
		internal static void InitSerialized(object target) { Init(target, 0); }
		static void Init(object target, int depth)
		{
			// Stops filling nested nulls after eight levels, whereas Unity's serializer goes ten
			// levels deep.
			if (depth > 7) return;
			Type type = target.GetType();
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (f.DeclaringType.Assembly == s_Engine) continue;
				Type ft = f.FieldType;
				if (typeof(Object).IsAssignableFrom(ft) || ft.IsPrimitive || ft.IsEnum) continue;
				object v = f.GetValue(target);
				if (ft.IsValueType)
				{
					if (Plain(ft) || !Composite(ft)) continue;
					Init(v, depth + 1);
					f.SetValue(target, v);
					continue;
				}
				if (v == null)
				{
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (IsList(ft) || Composite(ft)) { v = New(ft); if (!IsList(ft)) Init(v, depth + 1); }
					else continue;
					f.SetValue(target, v);
				}
			}
		}

		static bool Plain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum) return true;
			if (!t.IsValueType) return false;
			if (s_Plain.TryGetValue(t, out bool p)) return p;
			s_Plain[t] = true;
			p = true;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) if (!Plain(f.FieldType)) { p = false; break; }
			s_Plain[t] = p;
			return p;
		}

		sealed class Context
		{
			public readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			public readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		}

		static void CopyFields(object src, object dst, Context ctx)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), ctx));
		}

		static object Copy(object v, Context ctx)
		{
			if (v == null) return null;
			if (v is Object o) return ctx.map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || Plain(t)) return v;
			if (v is Delegate) return null;
			if (t.IsValueType)
			{
				object box = v;
				CopyFields(v, box, ctx);
				return box;
			}
			// An instance reached twice maps to a single copy here, so shared references and
			// cycles carry over into the clone. Unity serializes such classes inline, so each
			// field gets its own copy.
			if (ctx.copies.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				ctx.copies[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), ctx), i);
				return na;
			}
			if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				ctx.copies[v] = nd;
				foreach (DictionaryEntry e in d) nd[Copy(e.Key, ctx)] = Copy(e.Value, ctx);
				return nd;
			}
			if (v is IList l && t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				ctx.copies[v] = nl;
				foreach (object x in l) nl.Add(Copy(x, ctx));
				return nl;
			}
			if (!Composite(t) && t.Assembly != s_Engine) return v;
			object n = New(t);
			ctx.copies[v] = n;
			CopyFields(v, n, ctx);
			return n;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Context ctx = new Context();
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).m_GameObject;
				List<(Object, Object)> pairs = new List<(Object, Object)>();
				GameObject root = CloneTree(src, ctx, pairs);
				root.m_Name = src.m_Name + "(Clone)";
				foreach ((Object s, Object d) in pairs)
				{
					CopyFields(s, d, ctx);
					if (s is Behaviour sb) ((Behaviour)d).m_Enabled = sb.m_Enabled;
				}
				Transform rt = root.m_Transform;
				if (parent != null)
				{
					if (position.HasValue || !worldSpace) rt.SetParent(parent, false);
					else
					{
						Transform st = src.m_Transform;
						rt.SetParent(parent, false);
						rt.position = st.position; rt.rotation = st.rotation;
					}
				}
				if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
				foreach ((Object s, Object d) in pairs) if (d is MonoBehaviour mb) InitSerialized(mb);
				Lifecycle.ActivateTree(root);
				return ctx.map[original];
			}
			Object copy = (Object)New(original.GetType());
			if (copy is ScriptableObject s0 && !ScriptableObject.Live().Contains(s0)) ScriptableObject.Track(s0);
			copy.AssignNewId();
			ctx.map[original] = copy;
			CopyFields(original, copy, ctx);
			copy.m_Name = original.m_Name + "(Clone)";
			if (copy is ScriptableObject so) { InitSerialized(so); ScriptableObject.Wake(so); }
			return copy;
		}

		static GameObject CloneTree(GameObject src, Context ctx, List<(Object, Object)> pairs)
		{
			GameObject dst = new GameObject(src.m_Name, src.m_Transform is RectTransform);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer; dst.tag = src.tag;
			Transform st = src.m_Transform, dt = dst.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			ctx.map[src] = dst;
			ctx.map[st] = dt;
			if (st is RectTransform) pairs.Add((st, dt));
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = Lifecycle.Create(dst, c.GetType());
				if (n == null) continue;
				ctx.map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform ch in st.m_Children)
			{
				GameObject child = CloneTree(ch.m_GameObject, ctx, pairs);
				SceneManagement.SceneManager.RemoveRoot(child);
				child.m_Transform.m_Parent = dt;
				dt.m_Children.Add(child.m_Transform);
			}
			return dst;
		}
	}
}
