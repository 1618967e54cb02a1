/*
 * Formats BigNumber values for display using the invariant culture, so the decimal point never
 * becomes a comma.
 */
using System.Globalization;

public static class NumberUtils
{
    private static readonly string[] suffixes = { "", "K", "M", "B", "T", "aa", "ab", "ac", "ad" };

    /// <summary>
    /// Below 1000 the whole number; above, three significant digits and a suffix, e.g. 12.3K.
    /// </summary>
    public static string ToGameDisplayString(this BigNumber number)
    {
        double value = number.Value;
        int suffix = 0;
        // Stops at the last suffix, so larger values keep that suffix and show more digits.
        while (System.Math.Abs(value) >= 1000 && suffix < suffixes.Length - 1)
        {
            value /= 1000;
            suffix++;
        }
        if (suffix == 0)
        {
            return System.Math.Floor(value).ToString(CultureInfo.InvariantCulture);
        }
        // The larger the value, the fewer decimals it shows: 1234567 becomes 1.23M, and 12345
        // becomes 12.3K.
        string format = System.Math.Abs(value) >= 100 ? "0" : System.Math.Abs(value) >= 10 ? "0.#" : "0.##";
        return value.ToString(format, CultureInfo.InvariantCulture) + suffixes[suffix];
    }
}
