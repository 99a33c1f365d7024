using UnityEngine;

/// <summary>
/// マップに置く要素
/// </summary>
public enum CellType
{
    /// <summary>
    /// None must stay first, because a new CellType array starts filled with it.
    /// </summary>
    None,
    Wall,
    Player,
    Enemy,
    Item,
    Stairs,
    Trap,
}
