using System.Collections;
using UnityEngine;

/// <summary>
/// Controls an explosion effect as added to a crosshair in the afterdeath mode.
/// </summary>
public class AfterdeathEffectExplosion : MonoBehaviour {
	/// <summary>
	/// The player to whom to attribute fragging kills.
	/// </summary>
	[Readonly(false, false)]
	[SerializeField]
	private PlayerObj _owner;

	/// <summary>
	/// Configuration of the explosion.
	/// </summary>
	[SerializeField]
	private ExplosionOption _exposion;

	/// <summary>
	/// How long until the explosion detonates.
	/// </summary>
	public float chargeTime = 2.5f;

	private ParticleSystem[] _systems;

	/// <summary>
	/// Starts the detontation after [chargeTime] seconds have passed.
	/// </summary>
	/// <param name="explosion">Explosion object containing its parameters.</param>
	/// <param name="owner">[Optional] Player carrying out the explosion.</param>
	/// <param name="chargeTime">[Optional] Time until detonation.</param>
	public void StartDetontation(ExplosionOption explosion, PlayerObj owner = null, float chargeTime = -1f) {
		_exposion = explosion;
		_owner = owner;

		if(chargeTime >= 0f) {
			this.chargeTime = chargeTime;
		}
		StartCoroutine(Detonate());
	}

	/// <summary>
	/// Charges and detonates the explosion, cleaning up afterwards.
	/// </summary>
	/// <returns>Coroutine</returns>
	private IEnumerator Detonate() {
		_systems = GetComponentsInChildren<ParticleSystem>();

		for(int i = 0; i < _systems.Length; i++) {
			ParticleSystemEmissionRate.EnableEmission(_systems[i], true);
		}

		// wait for detonation
		yield return new WaitForSeconds(chargeTime);

		ExplosionUtil.Explode(transform.position, _exposion, owner: _owner, source: DamageSource.Shockwave);

		float maxDuration = 0f;
		for(int i = 0; i < _systems.Length; i++) {
			ParticleSystemEmissionRate.EnableEmission(_systems[i], false);
			var module = _systems[i].main;
			if(module.duration > maxDuration) {
				maxDuration = _systems[i].main.duration;
			}
		}

		// Waits twice the longest particle duration so emitted particles can fade before the
		// object is destroyed.
		yield return new WaitForSeconds(maxDuration * 2);

		Destroy(gameObject);
	}
}
