/*
 * A carried item that can be placed later. Use spawns its prefab at a cell through
 * GameManager.PutItem, and GetSprite fetches the child sprite on first call and caches it.
 */
using UnityEngine;

public class EquipItem : Item
{
    [SerializeField] protected Item prefab;
    private Sprite sprite;
    public Sprite GetSprite()
    {
        if(sprite == null)
        {
            sprite = GetComponentInChildren<SpriteRenderer>().sprite;
        }
        return sprite;
    }

    public virtual void Use(Vector3 setPos)
    {
        GameManager.instance.PutItem(prefab, setPos);
    }
}
