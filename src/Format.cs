using UnityEngine;

/// <summary>
/// Rich-text helpers for console messages.
/// </summary>
public static class Format
{
    /// <summary>
    /// Wraps text in a colour tag, and in a bold tag when bold is set. Example: ("Hi", true,
    /// Color.blue) gives "&lt;color=#0000FF&gt;&lt;b&gt;Hi&lt;/b&gt;&lt;/color&gt;".
    /// </summary>
    public static string Log(string text, bool bold, Color color)
    {
        if (bold)
        {
            text = "<b>" + text + "</b>";
        }

        return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", Channel(color.r), Channel(color.g), Channel(color.b), text);
    }

    static int Channel(float value)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
