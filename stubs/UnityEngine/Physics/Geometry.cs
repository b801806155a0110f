// Stand-in helpers for Unity's physics queries: ray, box, sphere and triangle tests used by the colliders.
using System;

namespace UnityEngine
{
	internal static class Geometry
	{
		// Slab test of a ray against a box [min, max]; fails when the origin is inside (as Unity's raycasts do).
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDist, out float t, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			t = 0f; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f || tmin > maxDist) return false;
			t = tmin;
			normal[axis] = sign;
			return true;
		}

		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float maxDist, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			t = 0f;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			if (b > 0f || disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			return t <= maxDist;
		}

		// Moeller-Trumbore, both faces.
		internal static bool RayTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float t)
		{
			t = 0f;
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
			float det = Vector3.Dot(e1, p);
			// Taking the absolute value of det accepts triangles seen from either side, unlike
			// Unity, whose mesh raycasts skip back faces unless Physics.queriesHitBackfaces is on.
			if (Math.Abs(det) < 1E-12f) return false;
			float inv = 1f / det;
			Vector3 s = o - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < 0f || u > 1f) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float v = Vector3.Dot(d, q) * inv;
			if (v < 0f || u + v > 1f) return false;
			t = Vector3.Dot(e2, q) * inv;
			return t >= 0f;
		}

		internal static Vector3 ClosestPointOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / (d4 - d3 + (d5 - d6)));
			float den = 1f / (va + vb + vc);
			return a + ab * (vb * den) + ac * (vc * den);
		}

		// World AABB of a local box seen through a transform.
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 c = t.TransformPoint(center);
			Vector3 ax = t.TransformVector(new Vector3(size.x * 0.5f, 0f, 0f));
			Vector3 ay = t.TransformVector(new Vector3(0f, size.y * 0.5f, 0f));
			Vector3 az = t.TransformVector(new Vector3(0f, 0f, size.z * 0.5f));
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, e * 2f);
		}

		internal static Bounds OrientedBox(Quaternion q, Vector3 center, Vector3 size)
		{
			Vector3 ax = q * new Vector3(size.x * 0.5f, 0f, 0f), ay = q * new Vector3(0f, size.y * 0.5f, 0f), az = q * new Vector3(0f, 0f, size.z * 0.5f);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(center, e * 2f);
		}

		// Local AABB of a world box seen through a transform's inverse.
		internal static Bounds LocalBox(Transform t, Bounds world)
		{
			Vector3 c = t.InverseTransformPoint(world.center), e = world.extents;
			Vector3 ax = t.InverseTransformVector(new Vector3(e.x, 0f, 0f));
			Vector3 ay = t.InverseTransformVector(new Vector3(0f, e.y, 0f));
			Vector3 az = t.InverseTransformVector(new Vector3(0f, 0f, e.z));
			Vector3 le = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, le * 2f);
		}
	}
}
