/// <summary>
/// Level-gated features; each value is the player level that unlocks it.
/// </summary>
public enum LevelOpenType
{
    SignLevel = 3,
    TaskLevel = 4,
    Lottery = 5,
    WorkLevel = 6,
    ShopLevel = 7,
    SpeedLevel = 8,
    ActivityLevel = 9,
    DogHome = 10
}
