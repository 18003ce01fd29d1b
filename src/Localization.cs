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
    private static Dictionary<string, string> s_Texts;
    private static string s_Language = "ch";

    /// <summary>The key's text, or "" for a key the language does not have.</summary>
    public static string Get(string key)
    {
        if (s_Texts == null)
            Load();
        string text;
        return key != null && s_Texts.TryGetValue(key, out text) ? text : string.Empty;
    }

    public static void SwitchLanguage(string language)
    {
        s_Language = language;
        Load();
        if (LocalizationManager.OnLocalize != null)
            LocalizationManager.OnLocalize();
    }

    private static void Load()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Localization", s_Language + ".json");
        s_Texts = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
    }
}
