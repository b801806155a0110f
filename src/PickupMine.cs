/*
 * A consumable that drops a mine at the pickup's position each time use is released, with the
 * mine's owner set to this pickup's owner. The visibleMines models stand for the remaining uses,
 * and one shrinks away with each drop.
 */
using UnityEngine;

public class PickupMine : IPickupConsumed
{
    public LandMine mine;
    public GameObject[] visibleMines;

    protected override void OnUse(UseState state)
    {
        // Mines are only dropped on release; Start and Continued do nothing here.
        if(state != UseState.End) return;
        base.OnUse(state);

        var newMine = Instantiate(mine, transform.position, Quaternion.identity, null);
        newMine.SetOwner(owner);
        

        // This is the index of the model for the mine being used. For example, 3 remaining uses
        // shrink visibleMines[2]. When there are more uses than models, the check skips the
        // shrink.
        var remainingUses = GetRemainingUses() - 1;
        if(remainingUses >= 0 && remainingUses < visibleMines.Length)
        {
            var shrinkDestroy = visibleMines[remainingUses].AddComponent<ShrinkDestroy>();
            shrinkDestroy.duration = 0.25f;
            shrinkDestroy.shrinkCurve = GlobalsSingleton.instance.shrinkPopCurve;
        }

        DecrementUse();
    }

    /// <summary>
    /// Shows the first remainingUses models and hides the rest.
    /// </summary>
    public void UpdateVisibleMines()
    {
        var remainingUses = GetRemainingUses();
        for(int i = 0; i < visibleMines.Length; ++i)
        {
            visibleMines[i].SetActive(i < remainingUses);
        }
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodMine);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIMines(this);
    }
}
