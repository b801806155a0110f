/// <summary>
/// A slider entry fixed at zero that ignores applied values, counts in the slider and cannot be
/// used as the slidable copy in the menus.
/// </summary>
public class PlayerModifierPowerupLikelhoodOff : GameModifierSlidable
{
    public override bool IsIncludedInSlider()
    {
        return true;
    }

    public override bool CanBeUsedAsTheSlidableVersionCopyInTheMenus()
    {
        return false;
    }

    public override float GetValue()
    {
        return 0f;
    }

    public override void ApplyValue(float value)
    {
    }
}
