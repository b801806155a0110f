// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): ScreenOverlay keeps its settings, draws nothing.
namespace UnityStandardAssets.ImageEffects
{
	using UnityEngine;

	[RequireComponent(typeof(Camera))]
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool supportHDRTextures = true;
		protected bool isSupported = true;
		public virtual bool CheckResources() { return isSupported; }
	}

	[ExecuteInEditMode, RequireComponent(typeof(Camera))]
	public class ScreenOverlay : PostEffectsBase
	{
		public enum OverlayBlendMode { Additive = 0, ScreenBlend = 1, Multiply = 2, Overlay = 3, AlphaBlend = 4 }

		public OverlayBlendMode blendMode = OverlayBlendMode.Overlay;
		public float intensity = 1f;
		/// <summary>
		/// Only stored here: nothing is ever rendered, while the Standard Assets effect blends this
		/// texture over the camera image.
		/// </summary>
		public Texture2D texture;
		public Shader overlayShader;
	}
}
