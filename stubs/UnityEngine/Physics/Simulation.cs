// Stand-in for Unity's physics step: integrates bodies, pushes overlapping shapes apart, sends trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		class Pair
		{
			internal Collider a, b;
			internal bool trigger;
			internal Collision ofA, ofB;
		}

		static Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>();

		// For EngineHost.Reset: forget contacts and the layer matrix.
		internal static void ResetState()
		{
			s_Pairs.Clear();
			Array.Clear(s_IgnoreLayers, 0, s_IgnoreLayers.Length);
			s_Gravity = new Vector3(0f, -9.81f, 0f);
			queriesHitTriggers = true;
			Physics2D.gravity = new Vector2(0f, -9.81f);
		}

		internal static void Step(float dt)
		{
			var cols = new List<Collider>();
			var bodyOf = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in Alive(s_Colliders))
				if (c.Live && !(c is WheelCollider)) { cols.Add(c); bodyOf[c] = c.attachedRigidbody; }

			foreach (Rigidbody rb in Alive(s_Bodies))
			{
				if (!rb.gameObject.activeInHierarchy) continue;
				bool first = true;
				foreach (Collider c in cols)
				{
					if (!ReferenceEquals(bodyOf[c], rb)) continue;
					if (first) rb.m_ShapeBounds = c.bounds; else rb.m_ShapeBounds.Encapsulate(c.bounds);
					first = false;
				}
				if (first) rb.m_ShapeBounds = new Bounds();
				rb.Integrate(dt);
			}
			foreach (Joint j in Alive(s_Joints)) j.Solve();

			// sweep and prune on x over the world bounds
			int n = cols.Count;
			var bounds = new Bounds[n];
			for (int i = 0; i < n; i++) bounds[i] = cols[i].bounds;
			var order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			Array.Sort(order, (p, q) => bounds[p].min.x.CompareTo(bounds[q].min.x));
			var current = new Dictionary<long, Pair>();
			for (int oi = 0; oi < n; oi++)
			{
				int i = order[oi];
				float maxX = bounds[i].max.x;
				for (int oj = oi + 1; oj < n && bounds[order[oj]].min.x <= maxX; oj++)
				{
					int j = order[oj];
					if (!bounds[i].Intersects(bounds[j])) continue;
					Collider a = cols[i], b = cols[j];
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
					Pair pair = Touch(a, b, bodyOf[a], bodyOf[b]);
					if (pair != null) current[Key(a, b)] = pair;
				}
			}

			var previous = s_Pairs;
			s_Pairs = current;
			foreach (var kv in current)
			{
				Pair prev;
				bool stay = previous.TryGetValue(kv.Key, out prev) && prev.trigger == kv.Value.trigger;
				Send(kv.Value, stay ? "Stay" : "Enter");
			}
			foreach (var kv in previous)
			{
				Pair p = kv.Value;
				Pair now;
				if (current.TryGetValue(kv.Key, out now) && now.trigger == p.trigger) continue;
				if (p.a.Live && p.b.Live) Send(p, "Exit");
			}

			foreach (Rigidbody2D rb in Alive(s_Bodies2D)) if (rb.gameObject.activeInHierarchy) rb.Integrate(dt);
		}

		static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID(); }

		static Pair Touch(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
		{
			if (ra == null && rb == null) return null;
			if (ra != null && ReferenceEquals(ra, rb)) return null;
			if (LayersIgnored(a.gameObject.layer, b.gameObject.layer)) return null;
			if (s_Joints.Exists(j => j != null && j.Links(ra, rb))) return null;
			bool trigger = a.isTrigger || b.isTrigger;
			bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
			if (!trigger && !dynA && !dynB) return null;
			Vector3 normal, point; float depth;
			if (!Contact(a, b, out normal, out depth, out point)) return null;
			var pair = new Pair { a = a, b = b, trigger = trigger };
			if (trigger) return pair;

			// push apart by inverse mass, then take out the closing speed (restitution from the materials); two moving bodies
			// part no faster than the speed they closed in at this step and Unity's default depenetration speed (10 m/s)
			// beyond it, so the ground holds up a body that another presses into it (Unity solves all contacts together)
			float invA = dynA ? 1f / ra.mass : 0f, invB = dynB ? 1f / rb.mass : 0f, total = invA + invB;
			float most = dynA && dynB ? (10f + Math.Max(0f, -Closing(ra, rb, point, normal))) * Time.fixedDeltaTime : float.PositiveInfinity;
			if (dynA) { ra.transform.position -= normal * Math.Min(depth * invA / total, most); ra.m_Sleeping = false; }
			if (dynB) { rb.transform.position += normal * Math.Min(depth * invB / total, most); rb.m_Sleeping = false; }
			// the impulse acts where the shapes bear on each other, so it turns the bodies too: sequential
			// impulses over the points, each kept from pulling
			Vector3 va = ra != null ? ra.m_Velocity : Vector3.zero, vb = rb != null ? rb.m_Velocity : Vector3.zero;
			List<Vector3> points = Bearing(a, b, normal, depth, point);
			float e = (Bounce(a) + Bounce(b)) * 0.5f, j = 0f;
			float[] target = new float[points.Count], sum = new float[points.Count];
			for (int k = 0; k < points.Count; k++) target[k] = -e * Math.Min(0f, Closing(ra, rb, points[k], normal));
			for (int it = 0; it < 4; it++)
				for (int k = 0; k < points.Count; k++)
				{
					Vector3 p = points[k], wa = dynA ? Turn(ra, p, normal) : Vector3.zero, wb = dynB ? Turn(rb, p, normal) : Vector3.zero;
					float turn = (dynA ? Vector3.Dot(Vector3.Cross(wa, p - ra.WorldCenterOfMass), normal) : 0f) + (dynB ? Vector3.Dot(Vector3.Cross(wb, p - rb.WorldCenterOfMass), normal) : 0f);
					float d = Math.Max((target[k] - Closing(ra, rb, p, normal)) / (total + turn), -sum[k]);
					sum[k] += d; j += d;
					if (dynA) { ra.m_Velocity -= normal * (d * invA); ra.m_AngularVelocity -= wa * d; }
					if (dynB) { rb.m_Velocity += normal * (d * invB); rb.m_AngularVelocity += wb * d; }
				}
			pair.ofA = MakeCollision(a, b, rb, vb - va, -normal, -normal * j, point, depth);
			pair.ofB = MakeCollision(b, a, ra, va - vb, normal, normal * j, point, depth);
			return pair;
		}

		// Turn of a body for a unit impulse along normal at point, by the inertia of the body's box (as Rigidbody.AddTorque).
		static Vector3 Turn(Rigidbody rb, Vector3 point, Vector3 normal)
		{
			Vector3 inertia = rb.Inertia(), m = Vector3.Cross(point - rb.WorldCenterOfMass, normal);
			return new Vector3(m.x / inertia.x, m.y / inertia.y, m.z / inertia.z);
		}

		static float Closing(Rigidbody ra, Rigidbody rb, Vector3 point, Vector3 normal)
		{
			return Vector3.Dot((rb != null ? rb.PointVelocity(point) : Vector3.zero) - (ra != null ? ra.PointVelocity(point) : Vector3.zero), normal);
		}

		// A box pressed into a mesh bears on each of its corners within the depth of its deepest one; other pairs on their one point.
		static List<Vector3> Bearing(Collider a, Collider b, Vector3 normal, float depth, Vector3 point)
		{
			var points = new List<Vector3>();
			Collider box = a is MeshCollider ? b : b is MeshCollider ? a : null;
			if (!(box is BoxCollider)) { points.Add(point); return points; }
			Vector3 c, ax, ay, az, n = box == b ? normal : -normal;
			box.Box(out c, out ax, out ay, out az);
			float low = -Collider.Extent(n, ax, ay, az);
			for (int k = 0; k < 8; k++)
			{
				Vector3 o = ((k & 1) == 0 ? ax : -ax) + ((k & 2) == 0 ? ay : -ay) + ((k & 4) == 0 ? az : -az);
				if (Vector3.Dot(n, o) - low < depth) points.Add(c + o);
			}
			return points;
		}

		static float Bounce(Collider c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

		static Collision MakeCollision(Collider self, Collider other, Rigidbody otherBody, Vector3 relVel, Vector3 normal, Vector3 impulse, Vector3 point, float depth)
		{
			var cp = new ContactPoint { m_Point = point, m_Normal = normal, m_This = self, m_Other = other, m_Separation = -depth };
			return new Collision { m_Collider = other, m_Rigidbody = otherBody, m_RelativeVelocity = relVel, m_Impulse = impulse, m_Contacts = new[] { cp } };
		}

		// Overlap of two shapes; normal points from a to b.
		static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
		{
			// the mesh, else the non-sphere, is the host shape
			bool aMesh = a is MeshCollider, bMesh = b is MeshCollider;
			bool flip = !aMesh && (bMesh || a is SphereCollider && !(b is SphereCollider));
			if (flip) { Collider t = a; a = b; b = t; }
			bool hit;
			if (a is MeshCollider && b is MeshCollider) hit = Collider.BoxBox(a.bounds, b.bounds, out normal, out depth, out point);
			else if (b is SphereCollider s) hit = a.ContactSphere(s.WorldCenter, s.WorldRadius, out normal, out depth, out point);
			else hit = a.ContactBox(b, out normal, out depth, out point);
			if (flip) normal = -normal;
			return hit;
		}

		static void Send(Pair p, string phase)
		{
			if (p.trigger)
			{
				SendTo(p.a, "OnTrigger" + phase, p.b);
				SendTo(p.b, "OnTrigger" + phase, p.a);
			}
			else
			{
				SendTo(p.a, "OnCollision" + phase, p.ofA);
				SendTo(p.b, "OnCollision" + phase, p.ofB);
			}
		}

		// Unity tells the collider's object and, when different, its rigidbody's object.
		static void SendTo(Collider c, string message, object arg)
		{
			if (c == null) return;
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != go && rb.gameObject != null) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
