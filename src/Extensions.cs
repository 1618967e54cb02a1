/*
 * Extension helpers for lists, arrays, GameObjects, transforms and tk2d text colours.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static bool HasIndex<T>(this IList<T> list, int index)
    {
        // Returns false for a null list or for any index outside 0 to Count-1, so callers can skip
        // their own bounds check.
        return list != null && index >= 0 && index < list.Count;
    }

    // Shuffles in place on UnityEngine.Random, so a seeded state gives the same order.
    public static T[] Shuffle<T>(this T[] array)
    {
        // Fisher-Yates from the end. Range's upper bound is exclusive for ints, so i + 1 lets an
        // element stay where it is.
        for (int i = array.Length - 1; i > 0; i--)
        {
            array.SwapElements(i, UnityEngine.Random.Range(0, i + 1));
        }
        return array;
    }

    public static List<T> Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            list.SwapElements(i, UnityEngine.Random.Range(0, i + 1));
        }
        return list;
    }

    public static void SwapElements<T>(this IList<T> list, int first, int second)
    {
        T temp = list[first];
        list[first] = list[second];
        list[second] = temp;
    }

    public static int IndexOf<T>(this T[] array, T value)
    {
        return System.Array.IndexOf(array, value);
    }

    public static void SetActiveWithCheck(this GameObject gameObject, bool active)
    {
        // Skips SetActive when the object already has that state.
        if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
    }

    public static void ClearChildren(this Transform transform)
    {
        // Walks backwards. Destroy is deferred to the end of the frame, so the children still
        // count until then.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    // tk2d's inline colour code: ^C followed by the colour as RRGGBBAA.
    public static string ToTk2dTextColorCode(this Color color)
    {
        // Each channel is scaled to 0 to 255 and truncated; for example, (1, 0.85, 0.2, 1) gives
        // ^CFFD833FF.
        return string.Format("^C{0:X2}{1:X2}{2:X2}{3:X2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), (int)(color.a * 255));
    }
}
