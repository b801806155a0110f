/*
 * Float kept wrapped into the range [0, limit), with arithmetic that wraps each result again and a
 * helper giving the signed shortest distance between two wrapped values.
 */
using UnityEngine;

public struct ModFloat
{
    private float value;
    private int limit;

    public ModFloat(float value, int limit)
    {
        this.limit = limit;
        // C# % keeps the sign of the dividend, so the limit is added and the value wrapped again
        // to bring negatives into range: -3 with limit 10 gives -3, then 7.
        this.value = value % limit;
        this.value = (this.value + limit) % this.limit;
    }

    public ModFloat(int limit)
    {
        this.limit = limit;
        this.value = 0;
    }

    /// <summary>
    /// Every operator keeps the left operand's limit and ignores the right one's.
    /// </summary>
    public static ModFloat operator +(ModFloat x, ModFloat y)
    {
        return new ModFloat(x.value + y.value, x.limit);
    }

    public static ModFloat operator -(ModFloat x, ModFloat y)
    {
        return new ModFloat(x.value - y.value, x.limit);
    }

    public static ModFloat operator *(ModFloat x, ModFloat y)
    {
        return new ModFloat(x.value * y.value, x.limit);
    }

    public static ModFloat operator /(ModFloat x, ModFloat y)
    {
        return new ModFloat(x.value / y.value, x.limit);
    }

    public float ToFloat()
    {
        return value;
    }

    public static float MinDifferenceToSignedFloat(ModFloat x, ModFloat y)
    {
        // Picks whichever way round is shorter: x=1, y=9, limit 10 gives dist1 -2 and dist2 8, so
        // it returns -2.
        float dist1 = (y.value - (x.value + x.limit)) % x.limit;
        float dist2 = ((y.value + x.limit) - x.value) % x.limit;
        return Mathf.Abs(dist1) < Mathf.Abs(dist2) ? dist1 : dist2;
    }

    static float ProperModMinDistance(float x, float y, float m)
    {
        x %= m;
        y %= m;
        float dist1 = (y - (x + m)) % m;
        float dist2 = ((y + m) - x) % m;
        return Mathf.Abs(dist1) < Mathf.Abs(dist2) ? dist1 : dist2;
    }
}
