/*
 * Drops a trail of objects behind the vehicle while it drives in a round. Update walks from the
 * last drop point toward the back anchor in steps of the selected spacing, with one element per
 * step. After _maxcount steps it can switch between placing and leaving a gap, and SetNewMaxCount
 * picks the length of the next run. Round start resets the run and the drop point. Placed objects
 * are destroyed after the selected time, and land mines are tied to this vehicle.
 */
using UnityEngine;

[RequireComponent(typeof(VehicleController))]
public class TronController : IListenToMainGameEvents
{
	[Readonly]
	[SerializeField]
	private VehicleController vehicle;

	private TypedGameModifierRow<PlayerModifierTronModeTime> tronModeTimeRow;

	private TypedGameModifierRow<PlayerModifierTronModeSpacing> tronModeSpacingRow;

	private TypedGameModifierRow<PlayerModifierTronModeCount> tronModeCountRow;

	private TypedGameModifierRow<PlayerModifierTronModeObjectType> tronModeObjectRow;

	private Vector3 _lastPosition;

	[Readonly]
	[SerializeField]
	private float _currentSpacing;

	[Readonly]
	[SerializeField]
	private int _count;

	[Readonly]
	[SerializeField]
	private int _maxcount;

	[Readonly]
	[SerializeField]
	private bool _leaveSpace;

	public float mineActivationTime = 0.1f;

	public bool isEnabled => !tronModeObjectRow.selected.off;

	private void Awake()
	{
		vehicle = GetComponent<VehicleController>();
	}

	private void Start()
	{
		tronModeTimeRow = new TypedGameModifierRow<PlayerModifierTronModeTime>(vehicle.player);
		tronModeSpacingRow = new TypedGameModifierRow<PlayerModifierTronModeSpacing>(vehicle.player);
		tronModeObjectRow = new TypedGameModifierRow<PlayerModifierTronModeObjectType>(vehicle.player);
		tronModeCountRow = new TypedGameModifierRow<PlayerModifierTronModeCount>(vehicle.player);
	}

	private void Update()
	{
		if (!vehicle.isAlive || vehicle.bodies.current == null)
		{
			return;
		}
		_currentSpacing = tronModeObjectRow.selected.inGroupSpacing;
		Vector3 position = vehicle.GetAnchorPoint(PickupAnchor.Back).position;
		if (GameController.instance.state != GameController.State.Round)
		{
			// Outside a round the drop point follows the anchor, so no trail builds up before the
			// round starts.
			_lastPosition = position;
		}
		else if (!vehicle.isGrounded)
		{
			// While airborne the drop point is pinned to the ground below, so on landing the trail
			// picks up from that ground point instead of across the jump.
			_lastPosition = vehicle.groundHit.point + vehicle.bodies.wheelOffset * vehicle.groundHit.normal;
		}
		else
		{
			// One element per spacing step, and any leftover distance carries over to the next
			// frame. With spacing 2 and a gap of 5, two steps run and 1 unit remains.
			while ((position - _lastPosition).magnitude > _currentSpacing)
			{
				Vector3 vector = _lastPosition + (position - _lastPosition).normalized * _currentSpacing;
				if (!_leaveSpace)
				{
					PlaceElement(vector, _lastPosition);
				}
				_lastPosition = vector;
				_count++;
				if (_count >= _maxcount)
				{
					_count = 0;
					// A spacing of zero never switches into gap mode, so the trail stays
					// continuous and only the run length is picked again.
					if (tronModeSpacingRow.selected.spacing != 0f)
					{
						_leaveSpace = !_leaveSpace;
					}
					SetNewMaxCount();
				}
			}
		}
	}

	private void SetNewMaxCount()
	{
		if (!_leaveSpace)
		{
			if (tronModeCountRow.selected.isRandomEachTime)
			{
				// The integer Random.Range leaves out 30, so random runs are 3 to 29 steps long.
				_maxcount = Random.Range(3, 30);
			}
			else
			{
				_maxcount = (int)tronModeCountRow.selected.count;
			}
			return;
		}
		if (tronModeSpacingRow.selected.isRandomEachTime)
		{
			_maxcount = Random.Range(3, 30);
		}
		else
		{
			_maxcount = (int)tronModeSpacingRow.selected.spacing;
		}
		// Gap runs get two extra steps, so a spacing of 4 skips 6 steps and a random gap skips 5
		// to 31.
		_maxcount += 2;
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		_count = 0;
		_leaveSpace = false;
		// The drop point is reset to the anchor so the first element isn't stretched from where
		// the last round ended.
		_lastPosition = vehicle.GetAnchorPoint(PickupAnchor.Back).position;
		SetNewMaxCount();
	}

	private void PlaceElement(Vector3 position, Vector3 lastPositionPlaced)
	{
		if (!isEnabled)
		{
			return;
		}
		GameObject gameObject = Object.Instantiate(tronModeObjectRow.selected.prefabToUse, position, Quaternion.identity);
		// Each element faces the previous drop point, which lines it up along the trail.
		gameObject.transform.LookAt(lastPositionPlaced);
		LandMine component = gameObject.GetComponent<LandMine>();
		if (component != null)
		{
			component.SetOwner(vehicle);
			component.activationTime = mineActivationTime;
		}
		Object.Destroy(gameObject, tronModeTimeRow.selected.time);
	}
}
