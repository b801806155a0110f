// Stand-in for Unity's UnityEngine.Physics: queries tested against the live colliders' shapes, with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }
		public static bool queriesHitTriggers { get; set; } = true;

		static readonly uint[] s_IgnoreLayers = new uint[32];
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) { s_IgnoreLayers[layer1] |= 1u << layer2; s_IgnoreLayers[layer2] |= 1u << layer1; }
			else { s_IgnoreLayers[layer1] &= ~(1u << layer2); s_IgnoreLayers[layer2] &= ~(1u << layer1); }
		}
		static bool LayersIgnored(int a, int b) { return (s_IgnoreLayers[a & 31] & (1u << (b & 31))) != 0; }

		// Live components register when constructed; destroyed ones are dropped lazily.
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		internal static readonly List<Joint> s_Joints = new List<Joint>();
		internal static readonly List<Rigidbody2D> s_Bodies2D = new List<Rigidbody2D>();

		static List<T> Alive<T>(List<T> list) where T : Component
		{
			list.RemoveAll(c => c == null);
			return new List<T>(list);
		}

		static List<Collider> Queryable(int layerMask, QueryTriggerInteraction q)
		{
			bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
			var result = new List<Collider>();
			foreach (Collider c in Alive(s_Colliders))
				if (c.Live && !(c is WheelCollider) && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) result.Add(c);
			return result;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool any = false;
			foreach (Collider c in Queryable(layerMask, queryTriggerInteraction))
			{
				RaycastHit h;
				if (!c.bounds.IntersectRay(new Ray(origin, dir))) continue;
				if (c.CastRay(origin, dir, maxDistance, out h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var result = new List<Collider>();
			foreach (Collider c in Queryable(layerMask, queryTriggerInteraction))
				if (c.bounds.SqrDistance(position) <= radius * radius && c.OverlapSphere(position, radius)) result.Add(c);
			return result.ToArray();
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return SphereSweep(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}
		public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = SphereSweep(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction);
			int n = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}
		public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return SphereCastNonAlloc(ray.origin, radius, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
		}

		// The "All" casts report colliders the sphere already touches at distance 0 with a zero point, as Unity does.
		static List<RaycastHit> SphereSweep(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider c in Queryable(layerMask, q))
			{
				RaycastHit h;
				if (c.bounds.SqrDistance(origin) <= radius * radius && c.OverlapSphere(origin, radius)) hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
				else if (dir != Vector3.zero && Sweep(c, origin, dir, maxDistance, Vector3.one * radius, radius, out h)) hits.Add(h);
			}
			return hits;
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			Bounds start = Geometry.OrientedBox(orientation, center, halfExtents * 2f);
			bool any = false;
			foreach (Collider c in Queryable(layerMask, queryTriggerInteraction))
			{
				RaycastHit h;
				// The overlap at the start is judged from the two axis-aligned bounds, not the
				// shapes, so, unlike Unity, a collider whose bounds merely touch the start box is
				// skipped even when its shape is clear of it.
				if (c.bounds.Intersects(start)) continue;
				if (Sweep(c, center, dir, maxDistance, start.extents, -1f, out h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}

		// A shape of world half-extents ext (a sphere when radius >= 0) moved from origin along dir, against one collider.
		static bool Sweep(Collider c, Vector3 origin, Vector3 dir, float maxDistance, Vector3 ext, float radius, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			float support = radius >= 0f ? radius : Math.Abs(ext.x * dir.x) + Math.Abs(ext.y * dir.y) + Math.Abs(ext.z * dir.z);
			if (c is MeshCollider)
			{
				// rays from the centre (less the shape's reach) and, for a box, from its corners; the nearest hit counts
				bool any = false;
				// Unlike Unity's exact sweep, a sphere against a mesh is reduced to a single ray
				// from its centre, so triangles touched only by the side of the sphere are missed.
				for (int k = radius >= 0f ? 8 : 0; k <= 8; k++)
				{
					RaycastHit h;
					Vector3 o = k == 8 ? Vector3.zero : new Vector3((k & 1) == 0 ? -ext.x : ext.x, (k & 2) == 0 ? -ext.y : ext.y, (k & 4) == 0 ? -ext.z : ext.z);
					float back = k == 8 ? support : 0f;
					if (!c.CastRay(origin + o, dir, maxDistance + back, out h)) continue;
					h.distance = Math.Max(0f, h.distance - back);
					if (!any || h.distance < hit.distance) { hit = h; any = true; }
				}
				return any;
			}
			float t; Vector3 n;
			if (radius >= 0f && c is SphereCollider s)
			{
				Vector3 sc = s.WorldCenter;
				if (!Geometry.RaySphere(origin, dir, sc, s.WorldRadius + radius, maxDistance, out t)) return false;
				n = (origin + dir * t - sc).normalized;
				hit = new RaycastHit(c, sc + n * s.WorldRadius, n, t);
				return true;
			}
			// Every other case is swept against the collider's world bounds grown by the caster's
			// half-extents, so, unlike Unity, the hit comes from a padded box: rotated, round or
			// sloped colliders are hit early, and the normal always lies along one world axis.
			Bounds b = c.bounds;
			b.extents += ext;
			if (!Geometry.RayBox(origin, dir, b.min, b.max, maxDistance, out t, out n)) return false;
			hit = new RaycastHit(c, c.ClosestPointWorld(origin + dir * t), n, t);
			return true;
		}
	}
}
