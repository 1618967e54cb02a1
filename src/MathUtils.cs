/// <summary>
/// Integer power by repeated multiplication; a power of zero gives 1.
/// </summary>
public static class MathUtils
{
    public static int IntPow(int value, uint power)
    {
        int result = 1;
        for (uint i = 0; i < power; i++)
        {
            result *= value;
        }
        return result;
    }
}
