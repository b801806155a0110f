// Stand-in for Unity's UnityEngine.Joint and ConfigurableJoint: holds its anchor on the connected body (a ball joint).
namespace UnityEngine
{
	public class Joint : Component
	{
		[SerializeField] Rigidbody m_ConnectedBody;
		[SerializeField] Vector3 m_Anchor;
		[SerializeField] Vector3 m_ConnectedAnchor;
		[SerializeField] bool m_AutoConfigureConnectedAnchor = true;

		public Joint() { Physics.s_Joints.Add(this); }

		public Rigidbody connectedBody
		{
			get { return m_ConnectedBody; }
			set
			{
				m_ConnectedBody = value;
				if (m_AutoConfigureConnectedAnchor && value != null) m_ConnectedAnchor = value.transform.InverseTransformPoint(transform.TransformPoint(m_Anchor));
			}
		}
		public Vector3 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public Vector3 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
		public bool autoConfigureConnectedAnchor { get { return m_AutoConfigureConnectedAnchor; } set { m_AutoConfigureConnectedAnchor = value; } }

		// After integration: move this body so both anchors meet, and match the anchor velocities.
		internal void Solve()
		{
			Rigidbody self = GetComponent<Rigidbody>(), other = m_ConnectedBody;
			if (self == null || other == null || self.isKinematic || !gameObject.activeInHierarchy) return;
			Vector3 here = transform.TransformPoint(m_Anchor), there = other.transform.TransformPoint(m_ConnectedAnchor);
			transform.position += there - here;
			here = there;
			self.m_Velocity += other.PointVelocity(there) - self.PointVelocity(here);
		}
	}

	public class ConfigurableJoint : Joint
	{
	}
}
