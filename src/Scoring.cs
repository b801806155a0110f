/*
 * Points ties a score type to an amount and an optional sprite, and PointTypeSprite stores a bonus
 * and a penalty sprite for each type.
 */
using UnityEngine;

public class Points {
  public PointsType type;
  public int amount;
  public Sprite overrideSprite;
}

[System.Serializable]
public class PointTypeSprite
{
  public PointsType type;
  public PointsSpritePair sprites;

  [System.Serializable]
  public struct PointsSpritePair
  {
    public Sprite bonus;
    public Sprite penalty;

    public Sprite Get(bool isBonus)
    {
      return isBonus ? bonus : penalty;
    }
  }
}
