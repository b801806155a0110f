// Stand-in for InControl's PlayerOneAxisAction and PlayerTwoAxisAction: axes made of pairs of actions (negative side first).
using UnityEngine;

namespace InControl
{
	public class PlayerOneAxisAction : OneAxisInputControl
	{
		readonly PlayerAction negativeAction;
		readonly PlayerAction positiveAction;

		internal PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction)
		{
			this.negativeAction = negativeAction;
			this.positiveAction = positiveAction;
		}

		/// <summary>
		/// The stub subtracts the two sides, so 0.8 and 0.3 give 0.5; InControl instead takes the
		/// larger side's magnitude, which gives 0.8.
		/// </summary>
		protected override float ReadValue()
		{
			return System.Math.Clamp(positiveAction.Value - negativeAction.Value, -1f, 1f);
		}
	}

	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		readonly PlayerAction negativeXAction;
		readonly PlayerAction positiveXAction;
		readonly PlayerAction negativeYAction;
		readonly PlayerAction positiveYAction;

		internal PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
		{
			this.negativeXAction = negativeXAction;
			this.positiveXAction = positiveXAction;
			this.negativeYAction = negativeYAction;
			this.positiveYAction = positiveYAction;
		}

		protected override Vector2 ReadValue()
		{
			return new Vector2(positiveXAction.Value - negativeXAction.Value, positiveYAction.Value - negativeYAction.Value);
		}
	}
}
