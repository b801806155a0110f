/*
 * At round start, scales the player uniformly by the slider value and passes the same value to
 * DraftingController.SetRadius. At match end the player's scale goes back to 1.
 */
using UnityEngine;

public class PlayerModifierSize : GameModifierSlidable
{
    public float size;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.transform.localScale = Vector3.one * size;
        player.GetComponent<DraftingController>().SetRadius(size);
    }

    public override void OnMatchEnd(PlayerObj player = null)
    {
        player.transform.localScale = Vector3.one;
    }

    public override void ApplyValue(float value)
    {
        size = value;
    }

    public override float GetValue()
    {
        return size;
    }
}
