/*
 * The constructor builds every line once from a flat item array and subscribes to each item's
 * OnCompleted. When an item completes, each completed line that contains it is raised, so one item
 * can raise several events. Lines are stored as rows, then columns, then diagonals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A width x height card of items in row-major order, with its rows, columns and, when square, its
/// two diagonals. OnLineCompleted is raised when an item's completion completes a line.
/// </summary>
public class BingoCard<T> : BingoCard where T : BingoCard.IBingoItem
{
    public class BingoLine
    {
        private readonly T[] items;

        public BingoLine(LineAxis axis, T[] items)
        {
            Axis = axis;
            this.items = items;
        }

        public LineAxis Axis { get; private set; }
        public int Length { get { return items.Length; } }
        public IEnumerable<T> LineItems { get { return items; } }
        public bool IsCompleted { get { return items.All(item => item.IsCompleted); } }

        public bool Contains(int itemIndex)
        {
            return items.Any(item => item.ItemIndex == itemIndex);
        }
    }

    public event Action<BingoLine> OnLineCompleted;

    private readonly int width;
    private readonly T[] items;
    private readonly List<BingoLine> lines = new List<BingoLine>();

    public BingoCard(int width, int height, T[] items)
    {
        this.width = width;
        this.items = items;
        // The item at row r and column c is items[r * width + c]; an array with fewer than width *
        // height items throws here.
        for (int row = 0; row < height; row++)
        {
            lines.Add(new BingoLine(LineAxis.Horizontal, Enumerable.Range(0, width).Select(col => items[row * width + col]).ToArray()));
        }
        for (int col = 0; col < width; col++)
        {
            lines.Add(new BingoLine(LineAxis.Vertical, Enumerable.Range(0, height).Select(row => items[row * width + col]).ToArray()));
        }
        if (width == height)
        {
            // On a 3x3 card the top-left diagonal is indices 0, 4 and 8, and the top-right
            // diagonal is 2, 4 and 6.
            lines.Add(new BingoLine(LineAxis.DiagonalTopLeft, Enumerable.Range(0, width).Select(i => items[i * width + i]).ToArray()));
            lines.Add(new BingoLine(LineAxis.DiagonalTopRight, Enumerable.Range(0, width).Select(i => items[i * width + width - 1 - i]).ToArray()));
        }
        foreach (T item in items)
        {
            item.OnCompleted += ItemCompletedHandler;
        }
    }

    public IEnumerable<T> Items { get { return items; } }
    public int ItemCount { get { return items.Length; } }

    public T GetItem(int index)
    {
        return items[index];
    }

    /// <summary>
    /// The index-th row or column; a diagonal has no index.
    /// </summary>
    public BingoLine GetBingoLine(LineAxis axis, int index)
    {
        BingoLine[] axisLines = lines.Where(line => line.Axis == axis).ToArray();
        // For a diagonal the index is ignored and the one line on that axis is returned; a card
        // that is not square has no diagonals, so axisLines[0] throws.
        return axis == LineAxis.Horizontal || axis == LineAxis.Vertical ? axisLines[index] : axisLines[0];
    }

    public BingoLine GetBingoLine(LineAxis axis, T item)
    {
        // A column is ItemIndex % width and a row is ItemIndex / width. On a card 3 wide, item 7
        // is in column 1 and row 2. For a diagonal axis the computed index is ignored.
        return GetBingoLine(axis, axis == LineAxis.Vertical ? item.ItemIndex % width : item.ItemIndex / width);
    }

    public BingoLine[] GetAllBingoLines()
    {
        return lines.ToArray();
    }

    public BingoLine[] GetCompletedLines(int itemIndex)
    {
        // Lines are matched by ItemIndex, not by array position.
        return lines.Where(line => line.IsCompleted && line.Contains(itemIndex)).ToArray();
    }

    private void ItemCompletedHandler(IBingoItem item)
    {
        // The matching lines are collected into a list before any handler runs.
        foreach (BingoLine line in lines.Where(line => line.Contains(item.ItemIndex) && line.IsCompleted).ToList())
        {
            if (OnLineCompleted != null)
            {
                OnLineCompleted(line);
            }
        }
    }
}
