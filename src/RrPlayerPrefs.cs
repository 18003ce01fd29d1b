using UnityEngine;

/// <summary>
/// PlayerPrefs of the signed-in player: after SetUserKey every key is that user's own.
/// </summary>
public static class RrPlayerPrefs
{
    private static string s_UserKey = string.Empty;

    public static void SetUserKey(string userId)
    {
        s_UserKey = userId + "_";
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(s_UserKey + key);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(s_UserKey + key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(s_UserKey + key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(s_UserKey + key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(s_UserKey + key, value);
    }
}
