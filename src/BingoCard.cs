/*
 * A non-generic base holding the line axes and the item contract that generic cards build on.
 */
using System;

public class BingoCard
{
    public enum LineAxis
    {
        Horizontal,
        Vertical,
        DiagonalTopLeft,
        DiagonalTopRight
    }

    public interface IBingoItem
    {
        int ItemIndex { get; }
        bool IsCompleted { get; }
        event Action<IBingoItem> OnCompleted;
    }
}
