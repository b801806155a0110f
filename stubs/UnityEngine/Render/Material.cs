// Stand-in for Unity's Shader, Material and MaterialPropertyBlock: properties kept by name/id, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// Any shader name is known: the stand-in has no shader files to miss.
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader { name = name }; s_Shaders[name] = s; }
			return s;
		}
		public static int PropertyToID(string name)
		{
			lock (s_Ids) { int id; if (!s_Ids.TryGetValue(name, out id)) { id = s_Ids.Count + 1; s_Ids[name] = id; } return id; }
		}
		internal static string IDToName(int id)
		{
			lock (s_Ids) { foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key; }
			return "#" + id;
		}
	}

	// Property values by name; shared by Material and MaterialPropertyBlock.
	internal sealed class PropertyTable
	{
		internal readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		internal T Get<T>(string name, T fallback) { object v; return m_Values.TryGetValue(name, out v) && v is T t ? t : fallback; }
		internal void Set(string name, object value) { m_Values[name] = value; }
		internal bool Has(string name) { return m_Values.ContainsKey(name); }
	}

	public class Material : Object
	{
		internal PropertyTable m_Props = new PropertyTable();
		readonly HashSet<string> m_Keywords = new HashSet<string>();
		int m_RenderQueue = -1;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			shader = source.shader;
			foreach (var kv in source.m_Props.m_Values) m_Props.m_Values[kv.Key] = kv.Value;
			m_Keywords.UnionWith(source.m_Keywords);
			m_RenderQueue = source.m_RenderQueue;
		}

		public Shader shader { get; set; }
		/// <summary>
		/// With no queue assigned, this stub reports 2000 for every shader, whereas Unity reports
		/// the queue of the material's own shader.
		/// </summary>
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public string[] shaderKeywords { get { return new List<string>(m_Keywords).ToArray(); } set { m_Keywords.Clear(); if (value != null) m_Keywords.UnionWith(value); } }

		/// <summary>
		/// Unlike Unity's HasProperty, which asks the shader, this stub answers true only for a
		/// name that was set on this material or copied from its source, so a fresh material has no
		/// properties at all.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.Has(name); }
		public bool HasProperty(int nameID) { return HasProperty(Shader.IDToName(nameID)); }
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

		public void SetColor(string name, Color value) { m_Props.Set(name, value); }
		public void SetColor(int nameID, Color value) { SetColor(Shader.IDToName(nameID), value); }
		public Color GetColor(string name) { return m_Props.Get(name, Color.white); }
		public Color GetColor(int nameID) { return GetColor(Shader.IDToName(nameID)); }
		public void SetFloat(string name, float value) { m_Props.Set(name, value); }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
		public float GetFloat(string name) { return m_Props.Get(name, 0f); }
		public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
		public void SetInt(string name, int value) { m_Props.Set(name, (float)value); }
		public void SetInt(int nameID, int value) { SetInt(Shader.IDToName(nameID), value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return GetInt(Shader.IDToName(nameID)); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(name, value); }
		public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IDToName(nameID), value); }
		public Vector4 GetVector(string name) { return m_Props.Get(name, Vector4.zero); }
		public Vector4 GetVector(int nameID) { return GetVector(Shader.IDToName(nameID)); }
		public void SetTexture(string name, Texture value) { m_Props.Set(name, value); }
		public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IDToName(nameID), value); }
		public Texture GetTexture(string name) { return m_Props.Get<Texture>(name, null); }
		public Texture GetTexture(int nameID) { return GetTexture(Shader.IDToName(nameID)); }
		public void SetTextureOffset(string name, Vector2 value) { m_Props.Set(name + "_ST.offset", value); }
		public Vector2 GetTextureOffset(string name) { return m_Props.Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { m_Props.Set(name + "_ST.scale", value); }
		public Vector2 GetTextureScale(string name) { return m_Props.Get(name + "_ST.scale", Vector2.one); }
	}

	public sealed class MaterialPropertyBlock
	{
		readonly PropertyTable m_Props = new PropertyTable();

		public bool isEmpty { get { return m_Props.m_Values.Count == 0; } }
		public void Clear() { m_Props.m_Values.Clear(); }

		public void SetFloat(string name, float value) { m_Props.Set(name, value); }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
		public float GetFloat(string name) { return m_Props.Get(name, 0f); }
		public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
		public void SetColor(string name, Color value) { m_Props.Set(name, value); }
		public Color GetColor(string name) { return m_Props.Get(name, Color.white); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(name, value); }
		public Vector4 GetVector(string name) { return m_Props.Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_Props.Set(name, value); }
		public Texture GetTexture(string name) { return m_Props.Get<Texture>(name, null); }
	}
}
