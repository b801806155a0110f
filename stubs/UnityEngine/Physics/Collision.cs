// Stand-in for Unity's UnityEngine.Collision, ContactPoint, RaycastHit and QueryTriggerInteraction: results of contacts and queries.
namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		internal float m_Separation;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
		public float separation { get { return m_Separation; } }
	}

	/// <summary>
	/// Unlike Unity's Collision, this one has no contactCount, GetContact or GetContacts, so
	/// contacts is the only way to read contact points, and each read copies the array.
	/// </summary>
	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		internal Vector3 m_RelativeVelocity, m_Impulse;
		internal ContactPoint[] m_Contacts;

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Vector3 impulse { get { return m_Impulse; } }
		public ContactPoint[] contacts { get { return (ContactPoint[])m_Contacts.Clone(); } }
	}

	/// <summary>
	/// Unlike Unity's RaycastHit, this one carries no triangleIndex, barycentricCoordinate or
	/// texture coordinates.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform
		{
			get
			{
				Rigidbody rb = rigidbody;
				return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null;
			}
		}
	}
}
