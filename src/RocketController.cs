using UnityEngine;

/// <summary>
/// Projectile fired by the rocket pickups. It flies straight along its forward axis, sits on the
/// Projectile layer (so lasers can shoot it down) and explodes on touching anything but its owner,
/// or when its lifetime ends. A bouncy rocket reflects off walls while it has hitpoints left, its
/// colour following colorRamp as they run out.
/// </summary>
public class RocketController : MonoBehaviour
{
	[SerializeField] protected VehicleController _owner;

	[Tooltip("Flight speed in units per second.")]
	public float speed = 60f;
	[Tooltip("Seconds before the rocket explodes by itself.")]
	public float lifetime = 5f;

	public ExplosionOption explosion = new ExplosionOption(5f, 25f, 10f, 1f);

	[Tooltip("Does the rocket bounce off walls instead of exploding on them?")]
	public bool Bouncy = false;
	[Tooltip("Bounces a bouncy rocket gets per unit of its scale.")]
	public float BouncyHitpointsPerScaleUnit = 3f;
	[Tooltip("Bounces left.")]
	public int CurrentBouncyHitpoints = 1;
	[Tooltip("Bounces of the largest possible rocket; the colour ramp runs over this range.")]
	public int maxPossibleHitpoints = 1;
	[Tooltip("Colour over lost hitpoints: 0 at full, 1 at none. Optional.")]
	public Gradient colorRamp;

	float _startTime;
	bool _exploded;
	Rigidbody _body;
	Renderer[] _renderers;

	public void SetOwner(VehicleController owner)
	{
		_owner = owner;
	}

	void Start()
	{
		OnStart();
	}

	void Update()
	{
		OnUpdate();
	}

	protected virtual void OnStart()
	{
		gameObject.layer = (int)Constants.PhysicsLayers.Projectile;
		_startTime = Time.time;
		_body = GetComponent<Rigidbody>();
		_renderers = GetComponentsInChildren<Renderer>();
	}

	protected virtual void OnUpdate()
	{
		if (Time.time - _startTime > lifetime)
		{
			Explode();
			return;
		}

		if (Bouncy && colorRamp != null && maxPossibleHitpoints > 0)
		{
			Color color = colorRamp.Evaluate(1f - Mathf.Clamp01((float)CurrentBouncyHitpoints / maxPossibleHitpoints));
			foreach (Renderer r in _renderers)
			{
				if (r)
				{
					r.material.color = color;
				}
			}
		}
	}

	/// <summary>
	/// Moves the rocket one physics step along its facing. A bouncy rocket that would reach a wall
	/// within the step turns off it instead.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		float step = speed * Time.fixedDeltaTime;

		if (Bouncy && CurrentBouncyHitpoints > 0 &&
			Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, step, 1 << (int)Constants.PhysicsLayers.Wall, QueryTriggerInteraction.Ignore))
		{
			CurrentBouncyHitpoints--;
			transform.position = hit.point + hit.normal * 0.01f;
			transform.rotation = Quaternion.LookRotation(Vector3.Reflect(transform.forward, hit.normal));
		}
		else if (!_body)
		{
			transform.position += transform.forward * step;
		}

		if (_body)
		{
			_body.velocity = transform.forward * speed;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		OnHit(other);
	}

	void OnCollisionEnter(Collision collision)
	{
		OnHit(collision.collider);
	}

	void OnHit(Collider other)
	{
		// Its own parts, trigger zones and the vehicle that fired it are flown through.
		if (other.isTrigger || other.transform.IsChildOf(transform))
		{
			return;
		}
		if (_owner && other.GetComponentInParent<VehicleController>() == _owner)
		{
			return;
		}
		// Walls are handled by the bounce in FixedUpdate while hitpoints remain.
		if (Bouncy && CurrentBouncyHitpoints > 0 && other.gameObject.layer == (int)Constants.PhysicsLayers.Wall)
		{
			return;
		}

		Explode();
	}

	/// <summary>
	/// Explodes once at the rocket's position, credited to its owner, and removes the rocket.
	/// </summary>
	public void Explode()
	{
		if (_exploded)
		{
			return;
		}
		_exploded = true;

		ExplosionUtil.Explode(transform.position, explosion, owner: _owner ? _owner.player : null, source: DamageSource.Missile);
		Destroy(gameObject);
	}
}
