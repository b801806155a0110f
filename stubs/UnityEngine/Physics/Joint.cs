// Stand-in for Unity's UnityEngine.Joint and ConfigurableJoint, a hitch: the body holds its anchor on the connected body's and trails behind it.
namespace UnityEngine
{
	public class Joint : Component
	{
		[SerializeField] Rigidbody m_ConnectedBody;
		[SerializeField] Vector3 m_Anchor;
		[SerializeField] Vector3 m_ConnectedAnchor;
		[SerializeField] bool m_AutoConfigureConnectedAnchor = true;
		Quaternion m_ConnectedRotation = Quaternion.identity;

		public Joint() { Physics.s_Joints.Add(this); }

		public Rigidbody connectedBody
		{
			get { return m_ConnectedBody; }
			set
			{
				m_ConnectedBody = value;
				if (value != null) m_ConnectedRotation = Quaternion.Inverse(value.transform.rotation) * transform.rotation;
				if (m_AutoConfigureConnectedAnchor && value != null) m_ConnectedAnchor = value.transform.InverseTransformPoint(transform.TransformPoint(m_Anchor));
			}
		}
		public Vector3 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public Vector3 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
		public bool autoConfigureConnectedAnchor { get { return m_AutoConfigureConnectedAnchor; } set { m_AutoConfigureConnectedAnchor = value; } }

		// After integration: move this body so both anchors meet. It keeps the tilt it was connected in, relative to
		// the connected body, and turns about its up axis to trail behind the connected anchor's new place, toward
		// where its centre of mass was (after a jump beyond its arm, a teleport, it takes the pose it was connected
		// in). It moves along its arm at the connected anchor's speed.
		internal void Solve()
		{
			Rigidbody self = GetComponent<Rigidbody>(), other = m_ConnectedBody;
			if (self == null || other == null || self.isKinematic || !gameObject.activeInHierarchy) return;
			Vector3 here = transform.TransformPoint(m_Anchor), there = other.transform.TransformPoint(m_ConnectedAnchor);
			Quaternion hitched = other.transform.rotation * m_ConnectedRotation;
			Vector3 arm = self.centerOfMass - m_Anchor, trail = Quaternion.Inverse(hitched) * (self.WorldCenterOfMass - there);
			float yaw = (there - here).sqrMagnitude < arm.sqrMagnitude ? Mathf.Atan2(trail.x, trail.z) - Mathf.Atan2(arm.x, arm.z) : 0f;
			transform.rotation = hitched * Quaternion.AngleAxis(yaw * Mathf.Rad2Deg, Vector3.up);
			transform.position += there - transform.TransformPoint(m_Anchor);
			self.m_Velocity = Vector3.Project(other.PointVelocity(there), transform.TransformDirection(arm));
		}

		// Unity leaves a joint's two bodies out of each other's contacts (enableCollision off).
		internal bool Links(Rigidbody a, Rigidbody b)
		{
			Rigidbody self = GetComponent<Rigidbody>();
			return ReferenceEquals(self, a) && ReferenceEquals(m_ConnectedBody, b) || ReferenceEquals(self, b) && ReferenceEquals(m_ConnectedBody, a);
		}
	}

	public class ConfigurableJoint : Joint
	{
	}
}
