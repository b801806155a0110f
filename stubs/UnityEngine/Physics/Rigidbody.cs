// Stand-in for Unity's UnityEngine.Rigidbody: forces, velocity and gravity integrated once per physics step.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] Vector3 m_CenterOfMass;

		[NonSerialized] internal Vector3 m_Velocity, m_AngularVelocity;
		[NonSerialized] Vector3 m_Accel, m_DeltaV, m_TorqueAccel, m_DeltaW;
		[NonSerialized] bool m_HasMoveRotation, m_HasMovePosition;
		[NonSerialized] Quaternion m_MoveRotation;
		[NonSerialized] Vector3 m_MovePosition;
		/// <summary>
		/// This is set only by Sleep() and cleared by setting velocity, adding forces or calling
		/// the Move methods; unlike Unity, which puts resting bodies to sleep below sleepThreshold,
		/// nothing here falls asleep on its own.
		/// </summary>
		[NonSerialized] internal bool m_Sleeping;
		[NonSerialized] internal Bounds m_ShapeBounds;

		public Rigidbody() { Physics.s_Bodies.Add(this); }

		public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1E-07f); } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		/// <summary>
		/// These setters write the transform at once, whereas in Unity a position or rotation set
		/// through the Rigidbody reaches the transform only after the next physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		internal Vector3 WorldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }

		public void MovePosition(Vector3 position) { m_MovePosition = position; m_HasMovePosition = true; m_Sleeping = false; }
		public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; m_Sleeping = false; }
		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			m_Sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_Accel += force / m_Mass; break;
				case ForceMode.Acceleration: m_Accel += force; break;
				case ForceMode.Impulse: m_DeltaV += force / m_Mass; break;
				default: m_DeltaV += force; break;
			}
		}
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (m_IsKinematic) return;
			m_Sleeping = false;
			Vector3 inertia = Inertia();
			Vector3 perInertia = new Vector3(torque.x / inertia.x, torque.y / inertia.y, torque.z / inertia.z);
			switch (mode)
			{
				case ForceMode.Force: m_TorqueAccel += perInertia; break;
				case ForceMode.Acceleration: m_TorqueAccel += torque; break;
				case ForceMode.Impulse: m_DeltaW += perInertia; break;
				default: m_DeltaW += torque; break;
			}
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - WorldCenterOfMass, force), mode);
		}

		// Diagonal inertia in world axes from the box of the body's colliders (a unit box when it has none).
		internal Vector3 Inertia()
		{
			// Unlike Unity, which keeps a full inertia tensor with its own rotation in the body's
			// frame, this gives only a diagonal, which AddTorque divides world-space torques by
			// directly.
			Vector3 s = m_ShapeBounds.size;
			if (s == Vector3.zero) s = Vector3.one;
			float k = m_Mass / 12f;
			return new Vector3(Math.Max(k * (s.y * s.y + s.z * s.z), 1E-06f), Math.Max(k * (s.x * s.x + s.z * s.z), 1E-06f), Math.Max(k * (s.x * s.x + s.y * s.y), 1E-06f));
		}

		internal Vector3 PointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - WorldCenterOfMass); }

		internal void Integrate(float dt)
		{
			Transform t = transform;
			if (m_IsKinematic || m_Sleeping)
			{
				if (m_HasMovePosition) t.position = m_MovePosition;
				if (m_HasMoveRotation) t.rotation = m_MoveRotation;
				ClearPending();
				return;
			}
			if (m_HasMovePosition) t.position = m_MovePosition;
			if (m_HasMoveRotation) t.rotation = m_MoveRotation;
			Vector3 a = m_Accel;
			if (m_UseGravity) a += Physics.gravity;
			m_Velocity += a * dt + m_DeltaV;
			m_AngularVelocity += m_TorqueAccel * dt + m_DeltaW;
			m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);
			m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
			if (m_AngularVelocity.sqrMagnitude > maxAngularVelocity * maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
			ClearPending();

			float w = m_AngularVelocity.magnitude;
			if (w > 1E-07f)
			{
				// turn about the centre of mass
				Vector3 com = WorldCenterOfMass;
				Quaternion dq = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w);
				t.SetPositionAndRotation(com + dq * (t.position - com), dq * t.rotation);
			}
			t.position += m_Velocity * dt;
		}
		void ClearPending()
		{
			m_Accel = m_DeltaV = m_TorqueAccel = m_DeltaW = Vector3.zero;
			m_HasMovePosition = m_HasMoveRotation = false;
		}
	}
}
