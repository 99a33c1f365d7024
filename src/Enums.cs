/// <summary>
/// Item quality tiers, from Normal up to Unique, used to pick spawn prefabs.
/// </summary>
public enum ItemRating
{
    Normal,
    Rare,
    Epic,
    Unique
}
