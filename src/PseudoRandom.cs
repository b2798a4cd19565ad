/*
 * Static linear congruential generator seeded from the tick count. Each read of value advances
 * seed to |seed × 134775813 + 1|, and Range maps that with a modulus into [aMin, aMax).
 */
using UnityEngine;

public class PseudoRandom
{
    private static int seed = System.Environment.TickCount;

    public PseudoRandom()
    {

    }

    public static int Seed
    {
        get
        {
            return seed;
        }
        set
        {
            seed = value;
        }
    }

    public static int value
    {
        get
        {
            seed = Mathf.Abs((seed * 134775813) + 1);
            return seed;
        }
    }

    public static int Range(int aMin, int aMax)
    {
        return aMin + value % (aMax - aMin);
    }

    public static int Range(int aMin, int aMax, int seed)
    {
        return aMin + seed % (aMax - aMin);
    }
}
