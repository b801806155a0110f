/*
 * A bomb that sticks to a live car it touches and lights its fuse on that first attach. Attach can
 * hand it to another car with a shrink-then-grow hop onto the new car. Update drives the hop and
 * pulses the shared emission material slowly, then faster after a third of explodeTime and at full
 * glow after two thirds. Update then calls Detonate, which explodes once at the carrier and
 * destroys the bomb.
 */
using UnityEngine;

public class StickyBomb : MonoBehaviour
{
	public enum ShrinkState
	{
		None = 0,
		Shrinking = 1,
		Growing = 2
	}

	/// <summary>
	/// With explodeTime 15 each phase is 5 s: slow pulse from 0 to 5, fast from 5, solid from 10,
	/// detonation at 15.
	/// </summary>
	private float pulseDuration => explodeTime / 3;
	private float slowPulseTiming => 0;
	private float fastPulseTiming => pulseDuration * 1;
	private float fullPulseTiming => pulseDuration * 2;

	public VehicleController    owner;
	public VehicleController    stickiee;
	public Vector3              offset = new Vector3(0, 0.75f, 0);
	public Renderer[]           renderers;
	private Material            sharedMaterial;
	public bool                 collisionStick = true;
	public float                explodeTime = 15f;
	public float                slowPulseRate = 0.5f;
	public float                fastPulseRate = 5f;
	public float                maxEmission = 1f;
	public float                minEmission = 0.25f;
	public float                transferDelay = 0.5f;
	public ExplosionOption      explosion;
	[SerializeField]
	public Color                color = Color.red;
	public bool                 stickOnce;
	public bool                 fuseLit = false;

	public ShrinkState 			animationState = ShrinkState.None;

	private float               _fusetime;
	private float               _lastTransferTime;

	[Readonly]
	[SerializeField]
	private float				pulseRate; //The current pulserate
	[Readonly]
	[SerializeField]
	private float				emission; //The current emission

	private bool                _hasExploded;

	void Start()
	{
		if (sharedMaterial == null && renderers.Length > 0)
		{
			// One copied material shared by every renderer lets a single SetColor drive the whole
			// bomb without touching the source material's other users.
			sharedMaterial = new Material(renderers[0].sharedMaterial);
		}
		foreach (Renderer r in renderers)
		{
			r.sharedMaterial = sharedMaterial;
		}
	}

	void Update()
	{
		if (animationState != ShrinkState.None)
		{
			// The hop takes transferDelay: shrink over its first half, reparent to the new
			// carrier's Top anchor at the midpoint, grow over the second half; with 0.5 that is
			// 0–0.25 s and 0.25–0.5 s.
			float timeSinceTransfer = Time.time - _lastTransferTime;
			float transferDelayHalf = transferDelay / 2;
			AnimationCurve popInCurve = Globals.instance.shrinkPopCurve;
			if (animationState == ShrinkState.Shrinking)
			{
				float percentage = timeSinceTransfer / transferDelayHalf;
				float curveValue = popInCurve.Evaluate(Mathf.Clamp(percentage, 0, 1));
				transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.zero, curveValue);

				if (percentage >= 1)
				{
					animationState = StickyBomb.ShrinkState.Growing;
					transform.parent = stickiee.GetAnchorPoint(PickupAnchor.Top);
					transform.localPosition = offset;
					transform.localRotation = Quaternion.identity;
				}
			}
			else
			{
				float percentage = (timeSinceTransfer - transferDelayHalf) / transferDelayHalf;
				float curveValue = popInCurve.Evaluate(Mathf.Clamp(percentage, 0, 1));
				transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, curveValue);

				if (percentage >= 1)
				{
					animationState = StickyBomb.ShrinkState.None;
					transform.localScale = Vector3.one;
				}
			}
		}
		float fuseDuration = Time.time - _fusetime;
		pulseRate = fuseLit ? (fuseDuration >= fastPulseTiming ? fastPulseRate : slowPulseRate) : slowPulseRate;
		// PingPong keeps emission between minEmission and maxEmission, 0.25 to 1 by default,
		// cycling at a speed set by pulseRate.
		emission = minEmission + Mathf.PingPong(Time.time * pulseRate, maxEmission - minEmission);
		if (fuseLit && fuseDuration >= fullPulseTiming)
		{
			emission = 1f;
		}
		sharedMaterial.SetColor("_EmissionColor", color * emission);

		// Fuse time counts from the first attach only, since transfers do not restart it.
		if (fuseLit && Time.time - _fusetime >= explodeTime)
		{
			Detonate();
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (!collisionStick) return;
		if (stickiee != null && stickOnce) return;
		VehicleController vehicleController = other.GetComponentInParent<VehicleController>();
		if (vehicleController == null)
		{
			return;
		}
		Attach(vehicleController);
	}

	public void Detonate()
	{
		// Destroy takes effect after the frame, so the flag blocks a second explosion from another
		// call before then.
		if (_hasExploded) { return; }
		_hasExploded = true;
		color = Color.black;
		// A bomb with no carrier explodes where it lies.
		Vector3 pos = !stickiee ? this.transform.position : stickiee.transform.position;
		Explosion explosion = ExplosionUtil.Explode(pos,
													this.explosion,
													null,
													null,
													owner.player,
													DamageSource.Explosion);
		if (stickiee && stickiee.player)
        {
			stickiee.player.DoActionOnCarCanvas((c) =>
			{
				c.SetBombIndicator(false);
			});
		}
		Destroy(this.gameObject);
	}

	public void Attach(VehicleController vehicleController)
	{
		// Transfers are refused until transferDelay has passed since the last one, the length of
		// the hop: after a transfer at 10 s with 0.5, calls before 10.5 s return.
		if (_lastTransferTime + transferDelay > Time.time) return;
		if (stickiee != null && stickOnce) return;
		if (vehicleController == stickiee) return;
		if (vehicleController.isAlive == false) return;
		if (vehicleController.HasBomb()) return;

		_lastTransferTime = Time.time;

		animationState = ShrinkState.Shrinking;

		// The previous carrier loses its bomb reference and canvas indicator before the new
		// carrier gains them.
		if (stickiee)
		{
			//Bomb no longer attached
			stickiee.attachedBomb = null;
			stickiee.player.DoActionOnCarCanvas((c) =>
			{
				c.SetBombIndicator(false);
			});
		}

		vehicleController.attachedBomb = this;
		stickiee = vehicleController;
		vehicleController.player.DoActionOnCarCanvas((c) =>
		{
			c.SetBombIndicator(true);
		});

		if (!fuseLit)
		{
			fuseLit = true;
			_fusetime = Time.time;
		}
	}
}
