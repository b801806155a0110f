// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, RaycastHit2D): bodies fall and move; no 2D shapes exist to hit.
namespace UnityEngine
{
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		// The game adds no 2D colliders, so a ray finds nothing.
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return 0;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_IsKinematic;
		[System.NonSerialized] Vector2 m_Velocity;
		[System.NonSerialized] float m_AngularVelocity;

		public Rigidbody2D() { Physics.s_Bodies2D.Add(this); }

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		/// <summary>
		/// This always returns false: unlike Unity's Rigidbody2D, a body here never goes to sleep.
		/// </summary>
		public bool IsSleeping() { return false; }

		internal void Integrate(float dt)
		{
			if (m_IsKinematic) return;
			// Gravity is applied in full, because this stub lacks the gravityScale of Unity's
			// Rigidbody2D.
			m_Velocity += Physics2D.gravity * dt;
			Transform t = transform;
			t.position += (Vector3)(m_Velocity * dt);
			if (m_AngularVelocity != 0f) t.rotation = Quaternion.AngleAxis(m_AngularVelocity * dt, Vector3.forward) * t.rotation;
		}
	}
}
