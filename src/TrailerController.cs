/*
 * Physics side of one trailer in a towed chain. Attatch snaps the trailer to a tow point, clears
 * its motion and connects its joint to the body in front. Detatch destroys that joint and removes
 * the trailer from its owner spawner's list. Kill detaches when unlink is set, and FixedUpdate
 * pushes down at each wheel. SetModel picks the visible body and colors it, so it needs owner set
 * by Attatch first.
 */
using UnityEngine;

public class TrailerController : MonoBehaviour, IDamagable
{
	[System.Serializable]
	public struct TrailerBodyReference
	{
		public PlayerModifierTrailerModel.Type type;

		public TrailerBodyController bodyParent;
	}

	public TrailerBodyReference[] trailerBodies;

	[Readonly]
	public TrailerBodyController currentBody;

	public VehicleController owner;

	public Transform[] wheels;

	public Transform top;

	public Transform towPoint;

	public Rigidbody rigidbody;

	private ConfigurableJoint joint;

	public Vector3 centerOfGravity;

	public bool unlink = true;

	public float downforce = 100f;

	private float backDragPercent = 0.75f;

	private void Start()
	{
	}

	private void Awake()
	{
		rigidbody = GetComponent<Rigidbody>();
		joint = GetComponent<ConfigurableJoint>();
	}

	private void FixedUpdate()
	{
		for (int i = 0; i < wheels.Length; i++)
		{
			// Adds downforce at every wheel position each physics step. With the default 100 and
			// four wheels that is 400 units down in total, spread across the wheels.
			rigidbody.AddForceAtPosition(Vector3.down * downforce, wheels[i].position);
		}
	}

	public void Detatch()
	{
		// Without a joint there is nothing to break, so the owner list is left as it is.
		if (!joint)
		{
			return;
		}
		Object.Destroy(joint);
		if (owner != null)
		{
			// The spawner drops this trailer from its list here, which is why DetatchAll walks the
			// list backwards.
			owner.trailerSpawner.RemoveTrailerFromList(this);
			owner = null;
		}
	}

	public void Attatch(Rigidbody rigidbody, Transform t, VehicleController owner)
	{
		// Position, rotation and velocity are reset before the joint is connected, so the trailer
		// starts at rest exactly on the tow point.
		base.transform.position = t.position;
		base.transform.rotation = t.rotation;
		this.rigidbody.velocity = Vector3.zero;
		this.rigidbody.angularVelocity = Vector3.zero;
		this.rigidbody.centerOfMass = centerOfGravity;
		joint.connectedBody = rigidbody;
		this.owner = owner;
	}

	public void Damage(float amount, DamageSource source, PlayerObj owner = null)
	{
	}

	public void Kill(DamageSource source = DamageSource.Unknown, PlayerObj owner = null)
	{
		if (unlink)
		{
			Detatch();
		}
	}

	private void SetColor(Color color)
	{
		// Colors every body, the inactive ones included, so a later model switch already shows the
		// player's color.
		for (int i = 0; i < trailerBodies.Length; i++)
		{
			trailerBodies[i].bodyParent.SetColor(color);
		}
	}

	public void SetModel(PlayerModifierTrailerModel.Type type)
	{
		GetComponent<TrailerBodyModifierHandler>().Set(type);
		SetColor(owner.player.Color);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(base.transform.TransformPoint(centerOfGravity), 0.25f);
	}
}
