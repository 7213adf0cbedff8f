/*
 * Reads and writes typed values through PlayerPrefs under the given key. Getters fall back to the
 * caller's default when the key is missing. The array getters split the stored text on the
 * delimiter and parse each piece. The ...CSV setters store text the caller has already joined, so
 * its format is the caller's to keep.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Typed helpers over PlayerPrefs. Bools are kept as 1 or 0; arrays as text joined with
/// Constants.DELIMITER, which the ...CSV calls read and write as it is.
/// </summary>
public static class PlayerPrefsX
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    // Ints and enums (DBMgr stores the login type).
    public static void SetInt(string key, IConvertible value)
    {
        // Convert.ToInt32 throws for values outside the int range or for types it cannot convert.
        PlayerPrefs.SetInt(key, Convert.ToInt32(value));
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any stored value other than 1 reads as false, e.g. 2.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int[] GetIntArray(string key, int[] defaultValue)
    {
        // The invariant culture makes "1.5" parse the same way in every locale.
        return GetArray(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
    }

    public static float[] GetFloatArray(string key, float[] defaultValue)
    {
        return GetArray(key, defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
    }

    public static string[] GetStringArray(string key, string[] defaultValue)
    {
        return GetArray(key, defaultValue, s => s);
    }

    public static void SetIntArray(string key, int[] value)
    {
        PlayerPrefs.SetString(key, string.Join(Constants.DELIMITER, value));
    }

    public static void SetStringArray(string key, string[] value)
    {
        PlayerPrefs.SetString(key, string.Join(Constants.DELIMITER, value));
    }

    /// <summary>
    /// Returns the raw joined text, or empty text when the key is missing.
    /// </summary>
    public static string GetIntArrayCSV(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public static void SetIntArrayCSV(string key, string csv)
    {
        PlayerPrefs.SetString(key, csv);
    }

    public static void SetFloatArrayCSV(string key, string csv)
    {
        PlayerPrefs.SetString(key, csv);
    }

    public static void SetStringArrayCSV(string key, string csv)
    {
        PlayerPrefs.SetString(key, csv);
    }

    // A missing key gives the default; empty text gives an empty array.
    private static T[] GetArray<T>(string key, T[] defaultValue, Func<string, T> parse)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;
        string text = PlayerPrefs.GetString(key, string.Empty);
        // "7" gives [7], and a piece that does not parse makes int.Parse throw. A string array
        // saved as [""] reads back as an empty array.
        return text.Length == 0 ? new T[0] : Array.ConvertAll(text.Split(Constants.DELIMITER), s => parse(s));
    }
}
