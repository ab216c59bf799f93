using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class MyUtils
{
    public static string DateToString(DateTime date)
    {
        return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}

public static class Utils
{
    public static T Last<T>(List<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Signed angle in degrees from a to b, counter-clockwise positive.
    /// </summary>
    public static float AngleBetween(Vector2 a, Vector2 b)
    {
        return (float)((Math.Atan2(b.y, b.x) - Math.Atan2(a.y, a.x)) * 180 / Math.PI);
    }
}
