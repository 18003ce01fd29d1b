using System.Globalization;

/// <summary>
/// The player's progress. Coins are a value and a unit of thousands (see Tools.Helper).
/// </summary>
public static class PlayerData
{
    public static int LastLevelUnlocked = 1;
    public static double Coins;
    public static int CoinUnit;

    /// <summary>Loads the signed-in player's saved values (RrPlayerPrefs keys are per user).</summary>
    public static void AllLoad()
    {
        LastLevelUnlocked = RrPlayerPrefs.GetInt("LastLevelUnlocked", 1);
        Coins = double.Parse(RrPlayerPrefs.GetString("Coins", "0"), CultureInfo.InvariantCulture);
        CoinUnit = RrPlayerPrefs.GetInt("CoinUnit", 0);
    }
}

/// <summary>
/// Whose saved data is in use: the signed-in user's id, empty before sign-in.
/// </summary>
public static class GamePath
{
    public static string UserKey { get; private set; } = string.Empty;

    public static void SetUserKey(string userId)
    {
        UserKey = userId;
    }
}
