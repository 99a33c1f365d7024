/*
 * A thrown projectile. Init locks turns on itself and switches to the item turn. Each update then
 * queues a one-cell move in the direction away from the player, until the projectile hits a unit
 * for value.status damage or bumps into something. Both outcomes release the lock and remove it.
 */
using UnityEngine;

public class TurtleTrap : Item
{
    [SerializeField] ItemValue value;
    Vector3 moveDir;
    public override void Init()
    {
        GameManager.instance.SetTurnLock(true, this);
        GameManager.instance.SetTurn(GameManager.Turn.Item);
        GameManager.instance.SetState(GameManager.State.Preparing);
        // When placed next to the player, as Player does, this is a single-axis unit step; a
        // player at (3,3) placing at (4,3) gives (1,0).
        moveDir = pos - GameManager.instance.GetPlayer().pos;
        moveDir.Normalize();
    }
    public override bool ActorUpdate()
    {
        if (base.ActorUpdate())
        {
            // Passing over a Trap cell makes MoveCommand delete that trap, and the projectile
            // keeps moving.
            GameManager.instance.SetCommand(new MoveCommand(moveDir, this));
        }
        return true;
    }
    public override void Hit(Actor other)
    {
        // Against a non-unit such as an item or stairs this does nothing, and the Bump that
        // follows in MoveCommand removes the projectile.
        if (other.type == CellType.Enemy || other.type == CellType.Player)
        {
            // value.status rolls new damage from its range on each read.
            GameManager.instance.SetCommand(new AttackCommand(other, value.status, this));
            GameManager.instance.SetTurnLock(false, this);
            Delete();
        }
    }

    public override void Bump()
    {
        GameManager.instance.SetTurnLock(false, this);
        Delete();
    }
}
