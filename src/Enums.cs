/// <summary>
/// Manager indexes its arrays by the order of Skill, Experience and Position, so reordering members
/// changes those lookups.
/// </summary>
public enum Skill
{
    MiningSpeed,
    WalkingSpeed,
    UpgradeCost,
    LoadExpansion,
    MovementSpeed,
    LoadingSpeed
}

public enum Experience
{
    Junior,
    Senior,
    Executive
}

public enum Position
{
    Elevator,
    MineShaft,
    Warehouse
}

public enum Mineral
{
    Coal,
    Gold
}
