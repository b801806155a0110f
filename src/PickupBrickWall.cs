/*
 * When use ends, spawns a brick wall behind the owner, turned crosswise to the vehicle's heading,
 * then spends one use.
 */
using UnityEngine;

public class PickupBrickWall : IPickupConsumed
{
	public GameObject brickWall;

    protected override void OnUse(IPickup.UseState state)
    {
        if (state != IPickup.UseState.End) return;

        base.OnUse(state);

		var wall = Instantiate(brickWall, this.transform.position, this.owner.transform.rotation);
		// The prefab starts with the owner's rotation, so this extra 90 degree yaw lays the wall
		// across the vehicle's path.
		wall.transform.Rotate(new Vector3(0f, 90f, 0f));
		// Placed one unit behind the pickup along the vehicle's forward axis.
		wall.transform.position = this.transform.position - owner.transform.forward;

        DecrementUse();
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodBrickWall);
    }
    protected override IPickupAI GetAIBehaviour()
	{
		return new PAIMines(this);
	}
}
