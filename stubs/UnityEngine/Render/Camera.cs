// Stand-in for Unity's Camera and Display: keeps settings, projects points with real perspective/orthographic math, renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get { List<Camera> l = new List<Camera>(); foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled) l.Add(c); return l.ToArray(); }
		}

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public int targetDisplay { get; set; }
		Rect m_Rect = new Rect(0, 0, 1, 1);
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x = Mathf.Clamp01(value.x), y = Mathf.Clamp01(value.y);
				m_Rect = new Rect(x, y, Mathf.Clamp(value.width, 0, 1 - x), Mathf.Clamp(value.height, 0, 1 - y));
			}
		}
		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * TargetWidth, m_Rect.y * TargetHeight, m_Rect.width * TargetWidth, m_Rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public int pixelWidth { get { return Mathf.RoundToInt(pixelRect.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(pixelRect.height); } }
		float? m_Aspect;
		public float aspect
		{
			get { if (m_Aspect.HasValue) return m_Aspect.Value; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; }
			set { m_Aspect = value; }
		}
		public void ResetAspect() { m_Aspect = null; }

		public Shader replacementShader { get; private set; }
		public string replacementTag { get; private set; }
		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; this.replacementTag = replacementTag; }
		public void ResetReplacementShader() { replacementShader = null; replacementTag = null; }
		/// <summary>
		/// This is empty, so targetTexture is never written, while Unity renders the camera once
		/// into its target.
		/// </summary>
		public void Render() { }
		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 HalfSize(float distance)
		{
			float hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			return new Vector2(hh * aspect, hh);
		}
		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = ToLocal(position);
			Vector2 h = HalfSize(orthographic ? 1f : v.z);
			if (h.x == 0 || h.y == 0) return new Vector3(0.5f, 0.5f, v.z);
			return new Vector3(v.x / h.x * 0.5f + 0.5f, v.y / h.y * 0.5f + 0.5f, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 h = HalfSize(position.z);
			return ToWorld(new Vector3((position.x * 2f - 1f) * h.x, (position.y * 2f - 1f) * h.y, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect p = pixelRect; return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0 ? (position.x - p.x) / p.width : 0f, p.height != 0 ? (position.y - p.y) / p.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public sealed class Display
	{
		/// <summary>
		/// This always holds exactly one display, already active, while Unity lists one per
		/// connected monitor, and those after the first are inactive until Activate is called.
		/// </summary>
		static readonly Display[] s_Displays = { new Display() };
		public static Display[] displays { get { return s_Displays; } }
		public static Display main { get { return s_Displays[0]; } }
		public bool active { get; private set; } = true;
		public void Activate() { active = true; }
	}
}
