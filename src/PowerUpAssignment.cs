/// <summary>
/// Power-up assignment choices Square, Circle and Triangle, numbered zero to two.
/// </summary>
public enum PowerUpAssignment
{
    Square,
    Circle,
    Triangle
};
