// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer and Font: keep their settings, draw nothing.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public sealed class Canvas : Behaviour
	{
		float m_ScaleFactor = 1f;
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public int targetDisplay { get; set; }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.0001f, value); } }
		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get { Canvas root = this; foreach (Canvas c in GetComponentsInParent<Canvas>()) root = c; return root; }
		}
		/// <summary>
		/// This does nothing here, whereas Unity runs every canvas's pending layout and graphic
		/// rebuilds.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		public bool cull { get; set; }
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public int fontSize { get; set; } = 14;
	}
}
