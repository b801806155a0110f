/*
 * Keeps one after-death controller per player slot, gathered from its children in Awake (inactive
 * ones included) and looked up by player index. GetController binds the given player to its slot's
 * controller before returning it. SetStates switches every controller together but can only turn
 * them on while a round is running; round start and round end both switch them all off.
 */
using UnityEngine;

public class AfterdeathCanvas : IListenToMainGameEvents
{
	[SerializeField]
	[Readonly]
	private AfterdeathController[] _afterdeathControllers;

	public bool inRound;

	public AfterdeathController this[int index] => _afterdeathControllers[index];

	public int Length => _afterdeathControllers.Length;

	private void Awake()
	{
		_afterdeathControllers = base.gameObject.GetComponentsInChildren<AfterdeathController>(includeInactive: true);
	}

	/// <summary>
	/// Returns null for a missing player or an index outside the gathered array. Otherwise it
	/// returns the controller for that slot after SetPlayer, so the controller always belongs to
	/// the last player it was fetched for.
	/// </summary>
	public AfterdeathController GetController(PlayerObj obj)
	{
		if (!obj || obj.playerIndex < 0 || obj.playerIndex >= _afterdeathControllers.Length)
		{
			return null;
		}
		AfterdeathController afterdeathController = _afterdeathControllers[obj.playerIndex];
		afterdeathController.SetPlayer(obj);
		return afterdeathController;
	}

	public void SetStates(bool state)
	{
		// Outside a round a request to enable is turned into a disable, so controllers can't be
		// shown between rounds.
		if (!inRound)
		{
			state = false;
		}
		for (int i = 0; i < _afterdeathControllers.Length; i++)
		{
			_afterdeathControllers[i].SetState(state);
		}
	}

	public override void OnRoundStart()
	{
		inRound = true;
		SetStates(state: false);
	}

	public override void OnRoundEnd()
	{
		inRound = false;
		SetStates(state: false);
	}
}
