using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The game's sheets: tab-separated files under Resources/Sheets, one per sheet. A row's first cell
/// is its key and the others its values; lines starting with # are comments.
/// </summary>
public static class SheetManager
{
    public static Dictionary<string, Dictionary<string, string[]>> Dictionaries = Resources.LoadAll<TextAsset>("Sheets").ToDictionary(a => a.name, a => Parse(a.text));

    static Dictionary<string, string[]> Parse(string text)
    {
        return text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0 && !l.StartsWith("#"))
            .Select(l => l.Split('\t')).ToDictionary(cells => cells[0], cells => cells.Skip(1).ToArray());
    }

    /// <summary>
    /// A reference such as "{lbl_ok}" gives that row's text from the Texts sheet.
    /// </summary>
    public static string GetTextFromReference(string reference)
    {
        return ReplaceText(reference);
    }

    /// <summary>
    /// Replaces each {key} with its text from the Texts sheet; an unknown key stays as it is.
    /// </summary>
    public static string ReplaceText(string text)
    {
        return Regex.Replace(text, @"\{(\w+)\}", m => Dictionaries["Texts"].TryGetValue(m.Groups[1].Value, out var row) ? row[0] : m.Value);
    }
}
