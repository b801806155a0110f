// Stand-in for Unity's UnityEngine.Resources and TextAsset: loads files under EngineHost.ResourcesPath (text, ScriptableObjects as JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Files under EngineHost.ResourcesPath are matched by name without extension, and results are
	/// cached by path and type; ScriptableObjects are filled from JSON.
	/// </summary>
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (s_Cache.TryGetValue(key, out Object cached) && cached != null) return cached;
			Object o = Read(path, systemTypeInstance);
			if (o != null) { o.name = Path.GetFileName(path); s_Cache[key] = o; }
			return o;
		}

		static Object Read(string path, Type type)
		{
			string file = FindFile(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
			{
				// ScriptableObjects load only from .json files in this stub, whereas Unity loads
				// them from asset files.
				if (file == null || !file.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) return null;
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				Cloner.InitSerialized(so);
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) Fill(so, doc.RootElement);
				ScriptableObject.Wake(so);
				return so;
			}
			// Any Texture2D path gives a new 2x2 texture here, even when no file exists, whereas
			// Unity returns null for a missing asset.
			if (type == typeof(Texture2D)) return new Texture2D(2, 2);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file));
			return null;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(EngineHost.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string loose = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileNameWithoutExtension(f);
				if (n == name) return f;
				if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose = f;
			}
			return loose;
		}

		// Serialized fields from a JSON object, like Unity's JsonUtility; an Object reference is a resource path.
		static void Fill(object target, JsonElement obj)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
				if (obj.TryGetProperty(f.Name, out JsonElement e)) f.SetValue(target, Value(e, f.FieldType));
		}

		static object Value(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
			if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? Load(e.GetString(), t) : null;
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement x in e.EnumerateArray()) list.Add(Value(x, et));
				if (!t.IsArray) return list;
				Array a = Array.CreateInstance(et, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			object o = Cloner.New(t);
			Fill(o, e);
			return o;
		}

		internal static void Reset() { s_Cache.Clear(); }
	}
}
