using UnityEngine;

/// <summary>
/// This class is a wrapper for making GameModifier types available for the Title Settings Menu Slide Selector
/// </summary>
public abstract class GameModifierSlidable : GameModifier
{
    public abstract void ApplyValue(float value);
    public abstract float GetValue();

    public virtual bool IsIncludedInSlider()
    {
        return true;
    }

    public virtual void InitSliderValues()
    {

    }

    public virtual bool CanBeUsedAsTheSlidableVersionCopyInTheMenus()
    {
        return true;
    }
}
