using System.Collections;
using UnityEngine;

/// <summary>
/// Index arithmetic over lists and arrays: neighbours with wrap-around, range checks and clamping.
/// </summary>
public static class IndexUtility
{
    public static int Last(ICollection list)
    {
        return list.Count - 1;
    }

    /// <summary>
    /// The next index, wrapping from the last entry to 0.
    /// </summary>
    public static int Add(int index, ICollection list)
    {
        return (index + 1) % list.Count;
    }

    /// <summary>
    /// The previous index, wrapping from 0 to the last entry.
    /// </summary>
    public static int Remove(int index, ICollection list)
    {
        return (index - 1 + list.Count) % list.Count;
    }

    /// <summary>
    /// Whether index + n is a valid index.
    /// </summary>
    public static bool Right(ICollection list, int index, int n = 1)
    {
        return index + n >= 0 && index + n < list.Count;
    }

    /// <summary>
    /// Whether index - n is a valid index.
    /// </summary>
    public static bool Left(ICollection list, int index, int n = 1)
    {
        return index - n >= 0 && index - n < list.Count;
    }

    public static int Clamp(ICollection list, int index)
    {
        return Mathf.Clamp(index, 0, list.Count - 1);
    }
}
