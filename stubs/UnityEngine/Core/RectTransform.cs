// Stand-in for Unity's UnityEngine.RectTransform: holds anchors, pivot and size; rect derived from the parent's rect.
namespace UnityEngine
{
	/// <summary>
	/// The rect is computed from the parent RectTransform's rect on every read, and each anchor,
	/// pivot or size setter keeps anchoredPosition fixed.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f);

		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 p = anchoredPosition; m_AnchorMin = value; anchoredPosition = p; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 p = anchoredPosition; m_AnchorMax = value; anchoredPosition = p; } }
		public Vector2 pivot { get { return m_Pivot; } set { Vector2 p = anchoredPosition; m_Pivot = value; anchoredPosition = p; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { Vector2 p = anchoredPosition; m_SizeDelta = value; anchoredPosition = p; hasChanged = true; } }

		Vector2 ParentSize { get { RectTransform p = m_Parent as RectTransform; return p != null ? p.rect.size : Vector2.zero; } }
		Vector2 AnchorReference
		{
			get
			{
				RectTransform p = m_Parent as RectTransform;
				if (p == null) return Vector2.zero;
				Rect pr = p.rect;
				return new Vector2(pr.x + Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x) * pr.width, pr.y + Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y) * pr.height);
			}
		}
		public Vector2 anchoredPosition
		{
			get { Vector2 r = AnchorReference; return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
			set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
		}
		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize;
				float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}
		public Vector2 offsetMin
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
			set
			{
				Vector2 o = offsetMin, a = anchoredPosition;
				float dx = value.x - o.x, dy = value.y - o.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
				anchoredPosition = new Vector2(a.x + dx * (1f - m_Pivot.x), a.y + dy * (1f - m_Pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
			set
			{
				Vector2 o = offsetMax, a = anchoredPosition;
				float dx = value.x - o.x, dy = value.y - o.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
				anchoredPosition = new Vector2(a.x + dx * m_Pivot.x, a.y + dy * m_Pivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize, s = m_SizeDelta;
			if (axis == Axis.Horizontal) s.x = size - ps.x * (m_AnchorMax.x - m_AnchorMin.x);
			else s.y = size - ps.y * (m_AnchorMax.y - m_AnchorMin.y);
			sizeDelta = s;
		}
		/// <summary>
		/// Empty here, because rect is recomputed on every read and there is no cached layout to
		/// refresh.
		/// </summary>
		public void ForceUpdateRectTransforms() { }

		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	}
}
