/*
 * Base modifier with no slider value that is always left out of the slider; subclasses override
 * FixedUpdateWorkAround for per-step work, which does nothing here.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEnder : GameModifierSlidable
{
    public override float GetValue()
    {
        return 0;
    }

    public override void ApplyValue(float value)
    {
        
    }

    public override bool IsIncludedInSlider()
    {
        return false;
    }

    public virtual void FixedUpdateWorkAround(PlayerObj ball = null) { }
}
