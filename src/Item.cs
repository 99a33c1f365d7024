/*
 * Item carries a rating and two static rolls on a 40/30/20/10 percent split. ItemValue stores min
 * and max ranges for stats and play data, and every read of status or data rolls new values.
 */
using UnityEngine;

//데이터 전부 사용시 값들 진동하는 구조
[System.Serializable]
public struct ItemValue
{
    [SerializeField] Status minStatus;
    [SerializeField] Status maxStatus;

    [SerializeField] PlayData minData;
    [SerializeField] PlayData maxData;

    public Status status
    {
        get
        {
            // Each field rolls on its own, with the max included: integer Random.Range excludes
            // the upper bound, hence the +1.
            return new Status(Random.Range(minStatus.MaxHp, maxStatus.MaxHp + 1), Random.Range(minStatus.Hp, maxStatus.Hp + 1), Random.Range(minStatus.Attack, maxStatus.Attack + 1));
        }
    }

    public PlayData data
    {
        get
        {
            // Score, max hunger and hunger are rolled the same way, each inclusive.
            return new PlayData(Random.Range(minData.Score, maxData.Score + 1), Random.Range(minData.MaxHungry, maxData.MaxHungry + 1), Random.Range(minData.Hungry, maxData.Hungry + 1));
        }
    }

}


public class Item : Actor
{
    public ItemRating Rating { get => rating; }
    [SerializeField] ItemRating  rating;
    /// <summary>
    /// 0..39 gives Normal, 40..69 Rare, 70..89 Epic and 90..99 Unique; a roll of 75 is Epic.
    /// </summary>
    public static ItemRating GetRatingOnProbability()
    {
        int randomValue = Random.Range(0, 100);
        ItemRating rating = ItemRating.Normal;
        if (randomValue < 40)
            rating = ItemRating.Normal;
        else if (randomValue < 70)
            rating = ItemRating.Rare;
        else if (randomValue < 90)
            rating = ItemRating.Epic;
        else if (randomValue < 100)
            rating = ItemRating.Unique;

        return rating;
    }
    /// <summary>
    /// Makes its own roll and checks whether it landed on the given rating, so a Unique check
    /// passes about 10% of the time.
    /// </summary>
    public static bool GetProbabilityOnRating(ItemRating rating)
    {
        ItemRating randomRating = ItemRating.Normal;
        int randomValue = Random.Range(0, 100);
        if (randomValue < 40)
            randomRating = ItemRating.Normal;
        else if (randomValue < 70)
            randomRating = ItemRating.Rare;
        else if (randomValue < 90)
            randomRating = ItemRating.Epic;
        else if (randomValue < 100)
            randomRating =  ItemRating.Unique;

        return randomRating == rating;
    }
}
