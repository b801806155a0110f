/*
 * Holds an unlink flag, on by default. Its round-start hook only calls the base.
 */
using UnityEngine;

public class PlayerModifierTrailerUnlink : GameModifier
{
    public bool unlink = true;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
    }
}
