/*
 * Every call prefixes the key with the stored user id and an underscore, so one PlayerPrefs store
 * holds each user's values apart.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs of the signed-in player: after SetUserKey every key is that user's own.
/// </summary>
public static class RrPlayerPrefs
{
    /// <summary>
    /// This stays empty until SetUserKey is called, so earlier calls use bare, unprefixed keys.
    /// </summary>
    private static string _userKey = string.Empty;

    public static void SetUserKey(string userId)
    {
        // Example: user id 1001 gives the prefix "1001_", so "Coins" is stored as "1001_Coins". A
        // null id gives just "_".
        _userKey = userId + "_";
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(_userKey + key);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(_userKey + key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(_userKey + key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(_userKey + key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(_userKey + key, value);
    }
}
