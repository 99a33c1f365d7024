/*
 * Consumable whose ItemValue holds stat and play-data ranges. Reading Value also plays a random
 * eat, drink or treasure sound chosen by itemType, so Player.Hit reads it once per pickup.
 */
using UnityEngine;

public class UseItem : Item
{
    public enum ItemType
    { Eat, Drink, Treasure };
    [SerializeField] ItemValue value;

    [SerializeField] ItemType itemType;
    public ItemValue Value
    {
        get
        {
            switch (itemType)
            {
                case ItemType.Eat:
                    string[] eat = {"Eat0", "Eat1" };
                    // Integer Random.Range excludes Length, so the index is 0 or 1.
                    SoundManager.instance.Play(eat[Random.Range(0, eat.Length)], true, 1);
                    break;
                case ItemType.Drink:
                    string[] drink = {"Drink0", "Drink1" };
                    SoundManager.instance.Play(drink[Random.Range(0, drink.Length)], true, 1);
                    break;
                case ItemType.Treasure:
                    string[] treasure = {"Treasure0", "Treasure1" };
                    SoundManager.instance.Play(treasure[Random.Range(0, treasure.Length)], true, 1);
                    break;
            }
            return value;
        }
    }    
        
}
