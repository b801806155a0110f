// Stand-in for Unity's UnityEngine.Rendering (CommandBuffer, RenderTargetIdentifier, IndexFormat, ShadowCastingMode): records nothing, draws nothing.
namespace UnityEngine.Rendering
{
	public enum IndexFormat { UInt16, UInt32 }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, DepthNormals = 4, GBuffer0 = 10, MotionVectors = 23 }

	public struct RenderTargetIdentifier
	{
		readonly BuiltinRenderTextureType m_Type;
		readonly int m_NameID;
		readonly Texture m_Texture;

		public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_Type = type; m_NameID = -1; m_Texture = null; }
		public RenderTargetIdentifier(int nameID) { m_Type = BuiltinRenderTextureType.None; m_NameID = nameID; m_Texture = null; }
		public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
		public RenderTargetIdentifier(Texture tex) { m_Type = BuiltinRenderTextureType.None; m_NameID = -1; m_Texture = tex; }

		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
		public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
		public static implicit operator RenderTargetIdentifier(string name) { return new RenderTargetIdentifier(name); }
		public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
		public override string ToString() { return m_Texture != null ? m_Texture.name : m_NameID >= 0 ? "#" + m_NameID : m_Type.ToString(); }
	}

	public class CommandBuffer : System.IDisposable
	{
		public string name { get; set; } = "";
		public void Clear() { }
		public void Release() { }
		public void Dispose() { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
	}
}
