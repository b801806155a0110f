/*
 * Handles car-to-car collisions with a custom bounce and drives two particle effects. LateUpdate
 * shows air particles while the car is flipped or off the ground, and stops and hides them once it
 * lands. OnCollisionEnter shows an impact burst for hard hits. When it hits another vehicle and
 * the cooldown has run out, it reflects velocity off the averaged contact normal and adds an extra
 * push that depends on the angle. The hit direction and other vehicle it stores are reused by
 * OnCollisionStay to turn a head-on opponent while the contact lasts.
 */
using UnityEngine;

public class VariableBounce : IListenToMainGameEvents
{
	public AnimationCurve ImpactCurve;

	public ParticleSystem CollisionParticles;

	public ParticleSystem inAirParticles;

	/// <summary>
	/// Frame of the last applied bounce. Together with _bounceFrameInvincibility it keeps bounces
	/// from firing on frames right after each other.
	/// </summary>
	private int _bounceFrame;

	public float bounce = 2f;

	private int _bounceFrameInvincibility = 1;

	private VehicleController _myVehicle;

	private Vector3 _storedHitDir;

	private Vector3 _storedHitAvgPos;

	private VehicleController _storedOtherVehicle;

	private int _bounceFrameTimerForAirVisuals = 30;

	public void Start()
	{
		_myVehicle = GetComponentInChildren<VehicleController>();
		ParticleSystem[] componentsInChildren = CollisionParticles.GetComponentsInChildren<ParticleSystem>(includeInactive: true);
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			ParticleSystem.MainModule main = particleSystem.main;
			// Child systems get the player's color, and the root system then gets a range from
			// that color to halfway toward white.
			main.startColor = new ParticleSystem.MinMaxGradient(_myVehicle.player.Color);
		}
		ParticleSystem.MainModule main2 = CollisionParticles.main;
		main2.startColor = new ParticleSystem.MinMaxGradient(_myVehicle.player.Color, Color.Lerp(_myVehicle.player.Color, Color.white, 0.5f));
		DisableCollisionParticles();
		DisableInAirCollisionParticles();
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		DisableCollisionParticles();
		DisableInAirCollisionParticles();
	}

	public override void OnRoundEnd()
	{
		base.OnRoundEnd();
		DisableCollisionParticles();
		DisableInAirCollisionParticles();
	}

	private void DisableCollisionParticles()
	{
		if ((bool)CollisionParticles)
		{
			CollisionParticles.gameObject.SetActive(value: false);
		}
	}

	private void DisableInAirCollisionParticles()
	{
		if ((bool)inAirParticles)
		{
			inAirParticles.gameObject.SetActive(value: false);
		}
	}

	private void LateUpdate()
	{
		if (GameController.instance.state != GameController.State.Round)
		{
			return;
		}
		if (_myVehicle.timeFlipped > 0f || !_myVehicle.isGrounded)
		{
			if (!inAirParticles.gameObject.activeSelf)
			{
				inAirParticles.gameObject.SetActive(value: true);
			}
		}
		else if (inAirParticles.gameObject.activeSelf)
		{
			inAirParticles.Stop();
			// Stopping first lets the live particles play out, and the object is hidden a second
			// later.
			Invoke("DisableInAirCollisionParticles", 1f);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Impulse above 0.4 counts as a hard hit. The burst isn't restarted while it is still
		// active, and it hides itself after one second.
		if (collision.impulse.magnitude > 0.4f && !CollisionParticles.gameObject.activeSelf)
		{
			CollisionParticles.gameObject.SetActive(value: true);
			CollisionParticles.transform.position = collision.contacts[0].point + _myVehicle.transform.forward;
			// _storedOtherVehicle is assigned further down, so here it still holds the result of
			// an earlier collision. It chooses whether the burst points along the car's forward or
			// its backward direction, bent by the contact normal.
			if ((bool)_storedOtherVehicle)
			{
				CollisionParticles.transform.LookAt(CollisionParticles.transform.position + (_myVehicle.transform.forward + collision.contacts[0].normal) * 0.5f);
			}
			else
			{
				CollisionParticles.transform.LookAt(CollisionParticles.transform.position + (-_myVehicle.transform.forward + collision.contacts[0].normal) * 0.5f);
			}
			Invoke("DisableCollisionParticles", 1f);
		}
		// With an invincibility of 1, a bounce at frame 100 blocks further bounces until frame
		// 102.
		if (Time.frameCount - _bounceFrameInvincibility > _bounceFrame)
		{
			_storedOtherVehicle = collision.transform.GetComponentInParent<VehicleController>();
			if (!(_storedOtherVehicle == null))
			{
				_storedHitDir = GetAverageNormalHitDirection(collision);
				_storedHitAvgPos = GetAverageNormalHitPoint(collision);
				// Angle around world up between the hit normal and the other car's direction of
				// travel, in the range -180 to 180 degrees.
				float hitAngle = Vector3.SignedAngle(_storedHitDir, _storedOtherVehicle.rigidbody.velocity.normalized, Vector3.up);
				// Velocity is mirrored across the averaged normal and added as an impulse. The
				// normal is then added once more before the angle-scaled push below.
				Vector3 force = Vector3.Reflect(_myVehicle.rigidbody.velocity, _storedHitDir);
				_myVehicle.rigidbody.AddForce(force, ForceMode.Impulse);
				_myVehicle.rigidbody.velocity += _storedHitDir;
				float rampAngle = 30f;
				float falloffStartAngle = 150f;
				float bounceScale = 1f;
				// The push grows from 0 at 0 degrees to full at 30, stays full up to 150, then
				// falls to 0 at 180. For example, 15 degrees and 165 degrees both give 0.5.
				if (Mathf.Abs(hitAngle) < rampAngle)
				{
					bounceScale = Mathf.Abs(hitAngle) / rampAngle;
				}
				if (Mathf.Abs(hitAngle) > falloffStartAngle)
				{
					bounceScale = 1f - (Mathf.Abs(hitAngle) - falloffStartAngle) / rampAngle;
				}
				_myVehicle.rigidbody.velocity += _storedHitDir * bounce * bounceScale;
				_bounceFrame = Time.frameCount;
			}
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (_storedOtherVehicle == null)
		{
			_storedOtherVehicle = collision.transform.GetComponentInParent<VehicleController>();
		}
		if (!(_myVehicle == null) && !(_storedOtherVehicle == null) && _storedHitDir != Vector3.zero)
		{
			// Uses the hit direction from the last bounce. Above 150 degrees the other car turns
			// each frame by hitAngle times deltaTime degrees about its up axis.
			float hitAngle = Vector3.SignedAngle(_storedHitDir, _storedOtherVehicle.rigidbody.velocity.normalized, Vector3.up);
			if (Mathf.Abs(hitAngle) > 150f)
			{
				_storedOtherVehicle.rigidbody.MoveRotation(_storedOtherVehicle.rigidbody.rotation * Quaternion.Euler(0f, hitAngle * Time.deltaTime, 0f));
			}
		}
	}

	private Vector3 GetAverageNormalHitDirection(Collision collision)
	{
		Vector3 sum = Vector3.zero;
		ContactPoint[] contacts = collision.contacts;
		foreach (ContactPoint contactPoint in contacts)
		{
			sum += contactPoint.normal;
		}
		// The summed normals are divided by the contact count and not normalized, so normals
		// pointing different ways give a vector shorter than 1.
		return sum / collision.contacts.Length;
	}

	private Vector3 GetAverageNormalHitPoint(Collision collision)
	{
		Vector3 sum = Vector3.zero;
		ContactPoint[] contacts = collision.contacts;
		foreach (ContactPoint contactPoint in contacts)
		{
			sum += contactPoint.point;
		}
		// Mean of the contact points.
		return sum / collision.contacts.Length;
	}
}
