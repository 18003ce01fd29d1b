using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The texts of the current language by key, read from Localization/&lt;language&gt;.json beside
/// the game ("ch" by default, or "en").
/// </summary>
public static class Localization
{
    private static Dictionary<string, string> _texts;
    private static string _language = "ch";

    /// <summary>The key's text, or "" for a key the language does not have.</summary>
    public static string Get(string key)
    {
        if (_texts == null)
            Load();
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : string.Empty;
    }

    public static void SwitchLanguage(string language)
    {
        _language = language;
        Load();
        if (LocalizationManager.OnLocalize != null)
            LocalizationManager.OnLocalize();
    }

    private static void Load()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Localization", _language + ".json");
        _texts = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
    }
}
