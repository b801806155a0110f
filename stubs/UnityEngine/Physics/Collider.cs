// Stand-in for Unity's UnityEngine.Collider: a shape on a GameObject with world bounds, ray and sphere tests.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		[SerializeField] PhysicMaterial m_Material;

		public Collider() { Physics.s_Colliders.Add(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicMaterial sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public PhysicMaterial material
		{
			get { if (m_Material == null) m_Material = new PhysicMaterial(); return m_Material; }
			set { m_Material = value; }
		}
		public Rigidbody attachedRigidbody { get { return m_GameObject != null ? GetComponentInParent<Rigidbody>(true) : null; } }

		// Takes part in physics: alive, enabled and on an active object.
		internal bool Live { get { return this != null && m_Enabled && m_GameObject.activeInHierarchy; } }

		public Bounds bounds { get { return this != null ? WorldBounds() : new Bounds(); } }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public Vector3 ClosestPoint(Vector3 position) { return ClosestPointWorld(position); }
		internal virtual Vector3 ClosestPointWorld(Vector3 p) { return bounds.ClosestPoint(p); }

		// ray with unit direction; hit.distance is along it
		internal virtual bool CastRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			float t; Vector3 n;
			Bounds b = bounds;
			if (!Geometry.RayBox(origin, dir, b.min, b.max, maxDistance, out t, out n)) return false;
			hit = new RaycastHit(this, origin + dir * t, n, t);
			return true;
		}

		internal virtual bool OverlapSphere(Vector3 center, float radius)
		{
			return (ClosestPointWorld(center) - center).sqrMagnitude <= radius * radius;
		}

		// Contact against a world sphere or box for the pair test: normal points from this shape to the other one.
		internal virtual bool ContactSphere(Vector3 center, float radius, out Vector3 normal, out float depth, out Vector3 point)
		{
			point = ClosestPointWorld(center);
			Vector3 d = center - point;
			float m = d.magnitude;
			normal = Vector3.zero; depth = 0f;
			if (m > radius) return false;
			if (m > 1E-06f) { normal = d / m; depth = radius - m; return true; }
			return BoxBox(bounds, new Bounds(center, Vector3.one * radius * 2f), out normal, out depth, out point);
		}
		internal virtual bool ContactBox(Collider other, out Vector3 normal, out float depth, out Vector3 point)
		{
			return BoxBox(bounds, other.bounds, out normal, out depth, out point);
		}

		// The shape as a world box: centre and half axes (the bounds' own for a shape with no box of its own).
		internal virtual void Box(out Vector3 center, out Vector3 ax, out Vector3 ay, out Vector3 az)
		{
			Bounds b = bounds;
			center = b.center; ax = new Vector3(b.extents.x, 0f, 0f); ay = new Vector3(0f, b.extents.y, 0f); az = new Vector3(0f, 0f, b.extents.z);
		}

		// Half the extent of a box (its half axes) along a unit axis.
		internal static float Extent(Vector3 w, Vector3 ax, Vector3 ay, Vector3 az)
		{
			return Math.Abs(Vector3.Dot(w, ax)) + Math.Abs(Vector3.Dot(w, ay)) + Math.Abs(Vector3.Dot(w, az));
		}

		internal static bool BoxBox(Bounds a, Bounds b, out Vector3 normal, out float depth, out Vector3 point)
		{
			normal = Vector3.zero; depth = float.PositiveInfinity; point = Vector3.zero;
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = Math.Min(amax[i], bmax[i]) - Math.Max(amin[i], bmin[i]);
				if (o < 0f) return false;
				if (o < depth)
				{
					depth = o;
					normal = Vector3.zero;
					normal[i] = b.center[i] >= a.center[i] ? 1f : -1f;
				}
			}
			point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) * 0.5f;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds WorldBounds() { return Geometry.WorldBox(transform, m_Center, m_Size); }
		internal override Vector3 ClosestPointWorld(Vector3 p)
		{
			Vector3 half = m_Size * 0.5f;
			Vector3 l = transform.InverseTransformPoint(p);
			return transform.TransformPoint(Vector3.Min(Vector3.Max(l, m_Center - half), m_Center + half));
		}
		internal override void Box(out Vector3 center, out Vector3 ax, out Vector3 ay, out Vector3 az)
		{
			Transform t = transform;
			center = t.TransformPoint(m_Center);
			ax = t.TransformVector(new Vector3(m_Size.x * 0.5f, 0f, 0f)); ay = t.TransformVector(new Vector3(0f, m_Size.y * 0.5f, 0f)); az = t.TransformVector(new Vector3(0f, 0f, m_Size.z * 0.5f));
		}
		// As in Unity, a box meets another shape's box by both orientations: the least overlap along their axes
		// and the axes' crosses (the point stays the middle of the bounds' overlap).
		internal override bool ContactBox(Collider other, out Vector3 normal, out float depth, out Vector3 point)
		{
			if (!base.ContactBox(other, out normal, out depth, out point)) return false;
			Vector3 c, ax, ay, az, d, bx, by, bz;
			Box(out c, out ax, out ay, out az);
			other.Box(out d, out bx, out by, out bz);
			var axes = new System.Collections.Generic.List<Vector3> { ax, ay, az, bx, by, bz };
			foreach (Vector3 u in new[] { ax, ay, az })
				foreach (Vector3 v in new[] { bx, by, bz }) axes.Add(Vector3.Cross(u, v));
			depth = float.PositiveInfinity;
			foreach (Vector3 a in axes)
			{
				if (a.sqrMagnitude < 1E-06f) continue;
				Vector3 w = a.normalized;
				float apart = Vector3.Dot(w, d - c), o = Extent(w, ax, ay, az) + Extent(w, bx, by, bz) - Math.Abs(apart);
				if (o < 0f) return false;
				if (o < depth) { depth = o; normal = apart >= 0f ? w : -w; }
			}
			return true;
		}
		internal override bool CastRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(origin), ld = t.InverseTransformPoint(origin + dir) - lo;
			Vector3 half = m_Size * 0.5f, n;
			float d;
			if (!Geometry.RayBox(lo, ld, m_Center - half, m_Center + half, maxDistance, out d, out n)) return false;
			hit = new RaycastHit(this, origin + dir * d, t.TransformDirection(n).normalized, d);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		internal override Bounds WorldBounds() { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); }
		internal override Vector3 ClosestPointWorld(Vector3 p)
		{
			Vector3 c = WorldCenter, d = p - c;
			float r = WorldRadius;
			return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
		}
		internal override bool CastRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 c = WorldCenter;
			float t;
			if (!Geometry.RaySphere(origin, dir, c, WorldRadius, maxDistance, out t)) return false;
			Vector3 p = origin + dir * t;
			hit = new RaycastHit(this, p, (p - c).normalized, t);
			return true;
		}
		internal override bool ContactSphere(Vector3 center, float radius, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 c = WorldCenter, d = center - c;
			float r = WorldRadius, m = d.magnitude;
			normal = m > 1E-06f ? d / m : Vector3.up;
			depth = r + radius - m;
			point = c + normal * r;
			return depth >= 0f;
		}
	}

	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Baked = null; } }

		// Unity bakes the mesh when it is assigned; the stand-in bakes on first use after assignment.
		[NonSerialized] Mesh m_Baked;
		[NonSerialized] Vector3[] m_Verts;
		[NonSerialized] int[] m_Tris;
		[NonSerialized] Bounds m_Local;
		[NonSerialized] Vector3 m_CellSize;
		[NonSerialized] int m_Nx, m_Ny, m_Nz;
		[NonSerialized] System.Collections.Generic.List<int>[] m_Cells;
		[NonSerialized] int[] m_Stamp;
		[NonSerialized] int m_StampId;

		bool Bake()
		{
			if (m_Mesh == null) return false;
			if (ReferenceEquals(m_Baked, m_Mesh) && m_Verts != null) return true;
			m_Baked = m_Mesh;
			m_Verts = m_Mesh.vertices ?? new Vector3[0];
			m_Tris = m_Mesh.triangles ?? new int[0];
			if (m_Verts.Length == 0) { m_Local = new Bounds(); m_Cells = null; return true; }
			Vector3 min = m_Verts[0], max = m_Verts[0];
			foreach (Vector3 v in m_Verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			m_Local = new Bounds();
			m_Local.SetMinMax(min, max);
			int triCount = m_Tris.Length / 3;
			Vector3 size = Vector3.Max(m_Local.size, Vector3.one * 1E-03f);
			float cell = (float)Math.Pow(size.x * size.y * size.z / Math.Max(1, Math.Min(triCount, 4096)), 1.0 / 3.0);
			cell = Math.Max(cell, Math.Max(size.x, Math.Max(size.y, size.z)) / 64f);
			m_Nx = Math.Max(1, (int)Math.Ceiling(size.x / cell)); m_Ny = Math.Max(1, (int)Math.Ceiling(size.y / cell)); m_Nz = Math.Max(1, (int)Math.Ceiling(size.z / cell));
			m_CellSize = new Vector3(size.x / m_Nx, size.y / m_Ny, size.z / m_Nz);
			m_Cells = new System.Collections.Generic.List<int>[m_Nx * m_Ny * m_Nz];
			m_Stamp = new int[triCount];
			for (int i = 0; i < triCount; i++)
			{
				Vector3 a = m_Verts[m_Tris[i * 3]], b = m_Verts[m_Tris[i * 3 + 1]], c = m_Verts[m_Tris[i * 3 + 2]];
				ForCells(Vector3.Min(a, Vector3.Min(b, c)), Vector3.Max(a, Vector3.Max(b, c)), k => (m_Cells[k] ?? (m_Cells[k] = new System.Collections.Generic.List<int>())).Add(i));
			}
			return true;
		}
		void ForCells(Vector3 min, Vector3 max, Action<int> f)
		{
			Vector3 o = m_Local.min;
			int x0 = Cell(min.x - o.x, m_CellSize.x, m_Nx), x1 = Cell(max.x - o.x, m_CellSize.x, m_Nx);
			int y0 = Cell(min.y - o.y, m_CellSize.y, m_Ny), y1 = Cell(max.y - o.y, m_CellSize.y, m_Ny);
			int z0 = Cell(min.z - o.z, m_CellSize.z, m_Nz), z1 = Cell(max.z - o.z, m_CellSize.z, m_Nz);
			for (int x = x0; x <= x1; x++) for (int y = y0; y <= y1; y++) for (int z = z0; z <= z1; z++) f((x * m_Ny + y) * m_Nz + z);
		}
		static int Cell(float v, float size, int n) { return Math.Min(n - 1, Math.Max(0, (int)Math.Floor(v / size))); }

		// Triangles whose cells touch a local box, each once.
		System.Collections.Generic.List<int> Candidates(Bounds local)
		{
			var list = new System.Collections.Generic.List<int>();
			if (m_Cells == null || !local.Intersects(m_Local)) return list;
			int stamp = ++m_StampId;
			ForCells(local.min, local.max, k =>
			{
				if (m_Cells[k] == null) return;
				foreach (int i in m_Cells[k]) if (m_Stamp[i] != stamp) { m_Stamp[i] = stamp; list.Add(i); }
			});
			return list;
		}
		void WorldTriangle(int i, out Vector3 a, out Vector3 b, out Vector3 c)
		{
			Transform t = transform;
			a = t.TransformPoint(m_Verts[m_Tris[i * 3]]); b = t.TransformPoint(m_Verts[m_Tris[i * 3 + 1]]); c = t.TransformPoint(m_Verts[m_Tris[i * 3 + 2]]);
		}

		internal override Bounds WorldBounds()
		{
			if (!Bake()) return new Bounds(transform.position, Vector3.zero);
			return Geometry.WorldBox(transform, m_Local.center, m_Local.size);
		}
		internal override Vector3 ClosestPointWorld(Vector3 p)
		{
			if (!Bake() || m_Cells == null) return bounds.ClosestPoint(p);
			Vector3 best = bounds.ClosestPoint(p);
			float bestD = float.PositiveInfinity;
			for (int i = 0; i < m_Tris.Length / 3; i++)
			{
				Vector3 a, b, c;
				WorldTriangle(i, out a, out b, out c);
				Vector3 q = Geometry.ClosestPointOnTriangle(p, a, b, c);
				float d = (q - p).sqrMagnitude;
				if (d < bestD) { bestD = d; best = q; }
			}
			return best;
		}
		internal override bool CastRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (!Bake() || m_Cells == null) return false;
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(origin), ld = t.InverseTransformPoint(origin + dir) - lo;
			// clip the ray to the local bounds, then walk it in pieces of about one cell
			float t0 = 0f, t1 = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1E-12f) { if (lo[i] < m_Local.min[i] || lo[i] > m_Local.max[i]) return false; continue; }
				float a = (m_Local.min[i] - lo[i]) / ld[i], b = (m_Local.max[i] - lo[i]) / ld[i];
				if (a > b) { float x = a; a = b; b = x; }
				t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			float step = Math.Max(Math.Min(m_CellSize.x, Math.Min(m_CellSize.y, m_CellSize.z)) / Math.Max(ld.magnitude, 1E-06f), (t1 - t0) / 256f);
			float best = float.PositiveInfinity; int bestTri = -1;
			int stamp = ++m_StampId;
			for (float s = t0; s <= t1 && s <= best; s += step)
			{
				float e = Math.Min(s + step, t1);
				Vector3 p0 = lo + ld * s, p1 = lo + ld * e;
				ForCells(Vector3.Min(p0, p1), Vector3.Max(p0, p1), k =>
				{
					if (m_Cells[k] == null) return;
					foreach (int i in m_Cells[k])
					{
						if (m_Stamp[i] == stamp) continue;
						m_Stamp[i] = stamp;
						float d;
						if (Geometry.RayTriangle(lo, ld, m_Verts[m_Tris[i * 3]], m_Verts[m_Tris[i * 3 + 1]], m_Verts[m_Tris[i * 3 + 2]], out d) && d <= maxDistance && d < best) { best = d; bestTri = i; }
					}
				});
				if (e >= t1) break;
			}
			if (bestTri < 0) return false;
			Vector3 wa, wb, wc;
			WorldTriangle(bestTri, out wa, out wb, out wc);
			Vector3 n = Vector3.Cross(wb - wa, wc - wa).normalized;
			if (Vector3.Dot(n, dir) > 0f) n = -n;
			hit = new RaycastHit(this, origin + dir * best, n, best);
			return true;
		}
		internal override bool OverlapSphere(Vector3 center, float radius)
		{
			Vector3 n, p; float d;
			return ContactSphere(center, radius, out n, out d, out p);
		}
		internal override bool ContactSphere(Vector3 center, float radius, out Vector3 normal, out float depth, out Vector3 point)
		{
			normal = Vector3.zero; depth = 0f; point = center;
			if (!Bake() || m_Cells == null) return false;
			bool any = false;
			foreach (int i in Candidates(Geometry.LocalBox(transform, new Bounds(center, Vector3.one * radius * 2f))))
			{
				Vector3 a, b, c;
				WorldTriangle(i, out a, out b, out c);
				Vector3 q = Geometry.ClosestPointOnTriangle(center, a, b, c), dv = center - q;
				float m = dv.magnitude;
				if (m > radius || radius - m <= depth && any) continue;
				any = true;
				depth = radius - m;
				point = q;
				normal = m > 1E-06f ? dv / m : Vector3.Cross(b - a, c - a).normalized;
			}
			return any;
		}
		// A box meets the mesh by its own orientation (centre, axes and half sizes), as in Unity.
		internal override bool ContactBox(Collider other, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 c, ax, ay, az;
			other.Box(out c, out ax, out ay, out az);
			normal = Vector3.zero; depth = 0f; point = c;
			if (!Bake() || m_Cells == null) return false;
			bool any = false;
			foreach (int i in Candidates(Geometry.LocalBox(transform, other.bounds)))
			{
				Vector3 a, b, cc;
				WorldTriangle(i, out a, out b, out cc);
				Vector3 n = Vector3.Cross(b - a, cc - a);
				if (n.sqrMagnitude < 1E-12f) continue;
				n = n.normalized;
				float d = Vector3.Dot(n, c - a);
				// as in Unity, a solid mesh meets a box from its triangles' front faces only (a trigger mesh, convex there, from both)
				if (d < 0f) { if (!isTrigger) continue; n = -n; d = -d; }
				float r = Extent(n, ax, ay, az);
				if (d >= r) continue;
				Vector3 q = Geometry.ClosestPointOnTriangle(c, a, b, cc), l = q - c;
				if (Math.Abs(Vector3.Dot(l, ax)) > ax.sqrMagnitude || Math.Abs(Vector3.Dot(l, ay)) > ay.sqrMagnitude || Math.Abs(Vector3.Dot(l, az)) > az.sqrMagnitude) continue;
				// as in Unity, the contact is only as deep as the box overlaps the triangle: the least overlap along
				// the normal, the box's axes and their crosses with the triangle's edges
				float deep = r - d;
				foreach (Vector3 u in new[] { ax, ay, az })
					foreach (Vector3 w in new[] { u, Vector3.Cross(u, b - a), Vector3.Cross(u, cc - b), Vector3.Cross(u, a - cc) })
						if (w.sqrMagnitude > 1E-08f) deep = Math.Min(deep, Overlap(w.normalized, c, ax, ay, az, a, b, cc));
				if (deep <= 0f || any && deep <= depth) continue;
				any = true;
				depth = deep; normal = n; point = q;
			}
			return any;
		}

		// Overlap of a box (centre, half axes) and a triangle along a unit axis.
		static float Overlap(Vector3 w, Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 a, Vector3 b, Vector3 cc)
		{
			float r = Extent(w, ax, ay, az), m = Vector3.Dot(w, c);
			float lo = Math.Min(Vector3.Dot(w, a), Math.Min(Vector3.Dot(w, b), Vector3.Dot(w, cc))), hi = Math.Max(Vector3.Dot(w, a), Math.Max(Vector3.Dot(w, b), Vector3.Dot(w, cc)));
			return Math.Min(m + r - lo, hi - m + r);
		}
	}

	// Unity's wheel finds the ground by its own ray; the stand-in leaves it out of contacts and queries.
	public class WheelCollider : Collider
	{
		internal override Bounds WorldBounds() { return new Bounds(transform.position, Vector3.one); }
	}
}
