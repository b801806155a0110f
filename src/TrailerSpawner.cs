/*
 * Manages the chain of trailers behind a vehicle using per-player modifier rows for weight,
 * unlinking, maximum count and model. SetCount clamps the requested number and then either spawns
 * trailers or destroys them from the end. Each new trailer hooks onto the last one in the list, or
 * onto the vehicle itself when the list is empty. Trailers that detach on their own call
 * RemoveTrailerFromList, which keeps _trailers holding only attached trailers, in towing order.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TrailerSpawner : MonoBehaviour
{
	private TypedGameModifierRow<PlayerModifierTrailerWeight> _modifierWeight;

	private TypedGameModifierRow<PlayerModifierTrailerUnlink> _modifierUnlink;

	private TypedGameModifierRow<PlayerModifierTrailerMaxCount> _modifierMaxTrailers;

	private TypedGameModifierRow<PlayerModifierTrailerModel> _modifierTrailerType;

	public GameObject trailerPrefab;

	public Transform towPoint;

	private VehicleController owner;

	private Rigidbody rigidbody;

	private int totalTrailerTypes;

	[Readonly]
	[SerializeField]
	private List<TrailerController> _trailers = new List<TrailerController>();

	public float trailerWeight => _modifierWeight.selected.weight;

	public bool unlinkTrailers => _modifierUnlink.selected.unlink;

	public TrailerController this[int index] => _trailers[index];

	public int Count => _trailers.Count;

	private void Awake()
	{
		rigidbody = GetComponent<Rigidbody>();
		owner = GetComponent<VehicleController>();
		// The number of model enum values is the upper bound for a random model pick.
		totalTrailerTypes = System.Enum.GetValues(typeof(PlayerModifierTrailerModel.Type)).Length;
	}

	private void Start()
	{
		_modifierWeight = new TypedGameModifierRow<PlayerModifierTrailerWeight>(owner.player.playerNumber);
		_modifierUnlink = new TypedGameModifierRow<PlayerModifierTrailerUnlink>(owner.player.playerNumber);
		_modifierMaxTrailers = new TypedGameModifierRow<PlayerModifierTrailerMaxCount>(owner.player.playerNumber);
		_modifierTrailerType = new TypedGameModifierRow<PlayerModifierTrailerModel>(owner.player.playerNumber);
	}

	public void Detatch()
	{
		if (_trailers.Count != 0)
		{
			// Detaches the first trailer, the one hooked to the vehicle.
			_trailers[0].Detatch();
		}
	}

	public void DetatchAll()
	{
		// Detatch removes entries from _trailers, so the loop runs from the last one back.
		for (int i = _trailers.Count - 1; i >= 0; i--)
		{
			_trailers[i].Detatch();
		}
	}

	public void DetachLast()
	{
		if (_trailers.Count != 0)
		{
			_trailers[_trailers.Count - 1].Detatch();
		}
	}

	public void SetCount(int c)
	{
		// The request is clamped first to the modifier maximum and then to zero. With a maximum of
		// 5, a request of 7 becomes 5 and a request of -2 becomes 0.
		if (c > _modifierMaxTrailers.selected.count)
		{
			c = _modifierMaxTrailers.selected.count;
		}
		if (c < 0)
		{
			c = 0;
		}
		if (c > Count)
		{
			for (int i = Count; i < c; i++)
			{
				// Count grows with each Add, so every new trailer hooks onto the one just added.
				// Going from 1 to 3, trailer 1 hooks to trailer 0 and trailer 2 hooks to trailer
				// 1.
				TrailerController parent = ((i == 0) ? null : _trailers[Count - 1]);
				_trailers.Add(SpawnTrailer(parent));
			}
			return;
		}
		// Shrinking always removes from the end of the chain. The trailers are destroyed outright
		// rather than detached, so they do not stay in the scene.
		for (int num = Count - 1; num >= c; num--)
		{
			TrailerController obj = _trailers[Count - 1];
			Object.Destroy(obj.gameObject);
			_trailers.RemoveAt(Count - 1);
		}
	}

	public void AddTrailer(int numberToAdd = 1)
	{
		SetCount(Count + numberToAdd);
	}

	public void RemoveTrailerFromList(TrailerController t)
	{
		if (_trailers.Contains(t))
		{
			_trailers.Remove(t);
		}
	}

	public TrailerController SpawnTrailer(TrailerController parent)
	{
		// A null parent means the trailer hooks onto the vehicle's own rigidbody and tow point.
		Rigidbody obj = ((!parent) ? rigidbody : parent.rigidbody);
		Transform transform = ((!parent) ? towPoint : parent.towPoint);
		TrailerController component = Object.Instantiate(trailerPrefab, transform.position, transform.rotation).GetComponent<TrailerController>();
		component.Attatch(obj, transform, owner);
		PlayerModifierTrailerModel.Type type = _modifierTrailerType.selected.type;
		if (_modifierTrailerType.selected.randomForEach)
		{
			// Random.Range with integers leaves out the upper bound, so the pick lies in
			// 0..totalTrailerTypes-1 and is then cast to the enum.
			type = (PlayerModifierTrailerModel.Type)Random.Range(0, totalTrailerTypes);
		}
		component.SetModel(type);
		// Mass scales linearly with the weight modifier. For example a weight of 0.5 gives 1000.
		component.rigidbody.mass = trailerWeight * 2000f;
		component.unlink = unlinkTrailers;
		return component;
	}
}
