/*
 * Wraps a double as a game number, and every operator, comparison and rounding acts directly on
 * that double.
 */
using System;

/// <summary>
/// A large game number; a value type, so new BigNumber() equals ZERO.
/// </summary>
public struct BigNumber
{
    public static readonly BigNumber ZERO = new BigNumber(0);

    private readonly double value;

    public BigNumber(double value)
    {
        this.value = value;
    }

    public double Value { get { return value; } }

    public static BigNumber operator +(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.value + b.value);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.value - b.value);
    }

    public static BigNumber operator /(BigNumber a, int b)
    {
        // As with double, dividing by zero gives infinity, or NaN when the value is zero.
        return new BigNumber(a.value / b);
    }

    public static bool operator <(BigNumber a, BigNumber b)
    {
        return a.value < b.value;
    }

    public static bool operator >(BigNumber a, BigNumber b)
    {
        return a.value > b.value;
    }

    public static bool operator <=(BigNumber a, BigNumber b)
    {
        return a.value <= b.value;
    }

    public static bool operator >=(BigNumber a, BigNumber b)
    {
        return a.value >= b.value;
    }

    public static bool operator ==(BigNumber a, BigNumber b)
    {
        // Doubles are compared exactly, so NaN never equals itself, and Equals, which uses this
        // operator, agrees.
        return a.value == b.value;
    }

    public static bool operator !=(BigNumber a, BigNumber b)
    {
        return a.value != b.value;
    }

    public override bool Equals(object obj)
    {
        return obj is BigNumber && this == (BigNumber)obj;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public static BigNumber Round(BigNumber number)
    {
        // Math.Round rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
        return new BigNumber(Math.Round(number.value));
    }

    public static BigNumber Floor(BigNumber number)
    {
        // Floor rounds toward negative infinity: -1.5 becomes -2.
        return new BigNumber(Math.Floor(number.value));
    }
}
