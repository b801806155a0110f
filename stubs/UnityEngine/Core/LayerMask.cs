// Stand-in for Unity's UnityEngine.LayerMask: a bit mask, with the layer name table (built-ins plus names the host sets).
namespace UnityEngine
{
	public struct LayerMask
	{
		internal static readonly string[] s_Names = new string[32];
		int m_Mask;

		static LayerMask() { ResetNames(); }
		internal static void ResetNames()
		{
			for (int i = 0; i < 32; i++) s_Names[i] = "";
			s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (s_Names[i] == layerName && layerName.Length > 0) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
