/// <summary>
/// Declares serializable enums for currencies, daily modes, point, finish, weather, trick and quest
/// kinds and crate sizes, plus a static class of achievement and leaderboard identifier strings.
/// Each enum member takes an implicit value from its declaration position, starting at zero.
/// </summary>
[System.Serializable]
public enum Currency
{
    /// <summary>
    /// Money is 0 and FuelSingle is 5; inserting a member anywhere but the end shifts the values of
    /// those after it.
    /// </summary>
    Money,
    Gold,
    Fuel,
    ExpSingle,
    MoneySingle,
    FuelSingle
}

[System.Serializable]
public enum DailyModeType
{
    Cargo,
    Gravity,
    Armageddon,
    Weather,
    Circus,
    Football,
    Danger,
    Survival
}

[System.Serializable]
public enum PointType
{
    Fuel
}

[System.Serializable]
public enum FinishType
{
    Finish,
    NoFuel,
    Crash,
    NoCargo,
    Bang
}

[System.Serializable]
public enum WeatherType
{
    /// <summary>
    /// The clear members take values 0 to 3 and the rain members 4 to 7, in the same time-of-day
    /// order.
    /// </summary>
    Night_Clear,
    Morning_Clear,
    Day_Clear,
    Evening_Clear,
    Night_Rain,
    Morning_Rain,
    Day_Rain,
    Evening_Rain,
}
[System.Serializable]
public enum TrickType
{
    TwoWheels,
    Air,
    CollisionNum,
    CollisionForce,
    Crates,
    Money,
    Flips
}

[System.Serializable]
public enum QuestType
{
    /// <summary>
    /// None comes first, so it is value 0, the default of an unset QuestType.
    /// </summary>
    None,
    Flips,
    Push,
    HP,
    Keys,
}

public static class GPGSIds
{
    /// <summary>
    /// These are const fields, so each value is compiled into callers, which must be rebuilt after
    /// a change.
    /// </summary>
    public const string achievement_thirst_for_battles = "YOUR_ACHIEVEMENT_ID_THIRST_FOR_BATTLES";
    public const string achievement_discoverer = "YOUR_ACHIEVEMENT_ID_DISCOVERER";
    public const string achievement_the_first_battle = "YOUR_ACHIEVEMENT_ID_THE_FIRST_BATTLE";
    public const string achievement_around_the_world = "YOUR_ACHIEVEMENT_ID_AROUND_THE_WORLD";
    public const string achievement_first_blood = "YOUR_ACHIEVEMENT_ID_FIRST_BLOOD";
    public const string achievement_faithful_fan = "YOUR_ACHIEVEMENT_ID_FAITHFUL_FAN";
    public const string achievement_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
    public const string leaderboard_multiplayer_leaders = "YOUR_LEADERBOARD_ID_MULTIPLAYER_LEADERS";
    public const string achievement_newbie = "YOUR_ACHIEVEMENT_ID_NEWBIE";
    public const string achievement_the_car_owner = "YOUR_ACHIEVEMENT_ID_THE_CAR_OWNER";
    public const string achievement_mechanic = "YOUR_ACHIEVEMENT_ID_MECHANIC";
}

/// <summary>
/// Crate sizes; the crate screen lists the first crate of each.
/// </summary>
[System.Serializable]
public enum Size
{
    Small,
    Medium,
    Big
}
