/// <summary>
/// Fixed at 1000, ignores applied values and is left out of the slider.
/// </summary>
public class PlayerModifierPowerupLikelhoodOnly : GameModifierSlidable
{
    public override bool IsIncludedInSlider()
    {
        return false;
    }

    public override float GetValue()
    {
        return 1000f;
    }

    public override void ApplyValue(float value)
    {
    }
}
