/// <summary>
/// Contents of a map cell.
/// </summary>
public enum CellType
{
    None,
    Wall,
    Player,
    Enemy,
    Item,
    Stairs,
    Trap
}

/// <summary>
/// Item rarity tiers used to filter prefabs.
/// </summary>
public enum ItemRating
{
    Normal,
    Rare,
    Epic,
    Unique
}
