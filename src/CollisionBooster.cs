/*
 * Turns the number of vehicles currently touching this one into a speed multiplier. Collision
 * enter and exit events add and remove vehicles in a VehicleConnectionList, and Update reads its
 * count every frame.
 */
using UnityEngine;

[RequireComponent(typeof(VehicleController))]
public class CollisionBooster : MonoBehaviour {

	private VehicleController _vehicle;
	private Stackable _boost;

	public VehicleConnectionList connections;

	[Tooltip("The base boost recieved for having any vehicle colliding.")]
	public float baseBoost = 1;

	[Tooltip("The base boost is multiplied by the product of this value and the number of connections currently made.")]
	public float connectionMultiplier = 1;

	void Awake() => _vehicle = GetComponent<VehicleController>();

	/// <summary>
	/// The speed stackable is created once; afterwards only its value is rewritten.
	/// </summary>
	void Start() => _boost = _vehicle.effects.speed.Add(1f, "collision", -1);

	void Update()
	{
		if (connections.Count == 0)
		{
			_boost.value = 1f;
			return;
		}

		// With baseBoost 1, connectionMultiplier 1 and two contacts the value is 2; with no
		// contacts it is reset to 1.
		float c = connectionMultiplier * connections.Count;
		float result = baseBoost * c;
		_boost.value = result;
	}

	public void RestCollision()
	{
		connections.ResetCollisions();
	}

	void OnCollisionEnter(Collision collision)
	{
		VehicleController vehicle = collision.collider.GetComponentInParent<VehicleController>();

		if (!vehicle)
			return;

		connections.AddCollision(vehicle);

	}
	void OnCollisionExit(Collision collision)
	{
		VehicleController vehicle = collision.collider.GetComponentInParent<VehicleController>();

		if (!vehicle)
			return;

		connections.RemoveCollision(vehicle);
	}
}
