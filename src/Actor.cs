/*
 * Base for objects placed on the level grid. It stores a cell type and a logical grid position,
 * and has virtual hooks that MoveCommand calls on entering a cell (Hit) or on a blocked move
 * (Bump).
 */
using UnityEngine;

public class Actor : MonoBehaviour
{
    public CellType type;
    public Vector3 pos;

    public virtual void Hit(Actor other)
    {

    }
    public virtual void Init()
    {

    }
    /// <summary>
    /// Returns false once the object has been deactivated, for example by Delete.
    /// </summary>
    public virtual bool ActorUpdate()
    {
        if (!gameObject.activeSelf)
            return false;

        return true;
    }
    public virtual void Bump()
    {

    }

    public void SetPos(Vector3 pos)
    {
        this.pos = pos;
    }
    public void Delete()
    {
        gameObject.SetActive(false);
        GameManager.instance.Level.DeleteActor(this);
    }
}
