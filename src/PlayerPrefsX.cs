using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Arrays and bools on top of PlayerPrefs. Each array is one PlayerPrefs string under its own key,
/// so PlayerPrefs.HasKey sees it; a missing key reads as an empty array.
/// </summary>
public static class PlayerPrefsX
{
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Stored as "1,2,3"; an empty array is an empty string.
    /// </summary>
    public static int[] GetIntArray(string key)
    {
        string[] parts = Split(key);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
        return values;
    }

    public static void SetIntArray(string key, int[] value)
    {
        string[] parts = new string[value.Length];
        for (int i = 0; i < value.Length; i++)
            parts[i] = value[i].ToString(CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(key, string.Join(",", parts));
    }

    public static float[] GetFloatArray(string key)
    {
        string[] parts = Split(key);
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
        return values;
    }

    public static void SetFloatArray(string key, float[] value)
    {
        string[] parts = new string[value.Length];
        for (int i = 0; i < value.Length; i++)
            parts[i] = value[i].ToString("R", CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(key, string.Join(",", parts));
    }

    /// <summary>
    /// Stored as one '1' or '0' per item.
    /// </summary>
    public static bool[] GetBoolArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        bool[] values = new bool[s.Length];
        for (int i = 0; i < s.Length; i++)
            values[i] = s[i] == '1';
        return values;
    }

    public static void SetBoolArray(string key, bool[] value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (bool b in value)
            sb.Append(b ? '1' : '0');
        PlayerPrefs.SetString(key, sb.ToString());
    }

    /// <summary>
    /// Items may hold commas, so each one is stored as its length, a colon and its text:
    /// { "a,b", "" } becomes "3:a,b0:".
    /// </summary>
    public static string[] GetStringArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        List<string> values = new List<string>();
        int pos = 0;
        while (pos < s.Length)
        {
            int colon = s.IndexOf(':', pos);
            int length = int.Parse(s.Substring(pos, colon - pos), CultureInfo.InvariantCulture);
            values.Add(s.Substring(colon + 1, length));
            pos = colon + 1 + length;
        }
        return values.ToArray();
    }

    public static void SetStringArray(string key, string[] value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string item in value)
        {
            string text = item ?? "";
            sb.Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(text);
        }
        PlayerPrefs.SetString(key, sb.ToString());
    }

    static string[] Split(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        return s.Length == 0 ? new string[0] : s.Split(',');
    }
}
