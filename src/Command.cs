/*
 * Queued game actions that run through Excute and set done when they finish. MoveCommand advances
 * one step per Excute call: the first call checks the target cell and either commits the move or
 * ends at once, and the later calls animate it. AttackCommand applies damage in a single call.
 * EnemyDieCommand runs an enemy's death.
 */
using UnityEngine;

public abstract class Command
{
    /// <summary>
    /// A constructor can set done up front to turn the command into a no-op.
    /// </summary>
    public bool done;
    public Actor owner;
    public abstract void Excute();
    public Command(Actor a)
    {
        owner = a;
    }
}

public class MoveCommand : Command
{
    Vector3 moveVec = Vector3.zero;

    Vector3 endVec = Vector3.zero;
    Vector3 beginVec = Vector3.zero;

    /// <summary>
    /// frame counts Excute calls. Calls 2 to 16 interpolate toward endVec, and call 17 snaps to
    /// endVec and finishes.
    /// </summary>
    int frame = 0;
    int maxFrame = 16;

    public MoveCommand(Vector3 moveVec, Actor actor)  : base (actor)
    {
        this.moveVec = moveVec;
        beginVec = actor.transform.position;
        endVec = beginVec + moveVec;
        done = false;
    }

    public override void Excute()
    {
        frame++;
        // The first call decides the outcome from the target cell's type; only None and Trap go on
        // to animate.
        if (frame == 1)
        {
            CellType type = GameManager.instance.Level.GetType(endVec);
            switch (type)
            {
                case CellType.None:
                    {
                        Walk();
                    }
                    break;
                case CellType.Wall:
                    {
                        owner.Bump();
                        done = true;
                    }
                    break;
                // The trap fires through the owner's Hit and is then deleted, so each trap
                // triggers once, and the owner moves into its cell.
                case CellType.Trap:
                    {
                        Actor other = GameManager.instance.Level.FindActorByPos(endVec);
                        owner.Hit(other);
                        other.Delete();
                        Walk();
                    }
                    break;
                // Any other occupant, such as an enemy, the player, an item or stairs, counts as a
                // collision: the owner stays put, Hit handles the contact, and Bump follows.
                default:
                    {
                        owner.transform.position = beginVec;
                        owner.Hit(GameManager.instance.Level.FindActorByPos(endVec));
                        owner.Bump();
                        done = true;
                    }
                    break;
            }
           
        }
        else if(frame <= maxFrame)
        {
            // For example, frame 8 of 16 places the owner halfway.
            owner.transform.position = Vector3.Lerp(beginVec, endVec, (float)frame / maxFrame);
        }
        else
        {
            owner.transform.position = endVec;
            done = true;
        }
    }

    /// <summary>
    /// The occupancy buffer and the logical pos update right away, before the visual lerp, so
    /// queries made during the animation already see the new cell.
    /// </summary>
    void Walk()
    {
        GameManager.instance.Level.SetBuffer(beginVec, CellType.None);
        GameManager.instance.Level.SetBuffer(endVec, owner.type);
        owner.SetPos(endVec);
        if (owner is Unit)
        {
            ((Unit)owner).Walk();
        }
    }

}

public class AttackCommand : Command
{
    Unit damagedUnit;
    Status damage;

    /// <summary>
    /// GetStatus returns the attacker's Status object, not a copy, so the damage uses its Attack
    /// value at execute time.
    /// </summary>
    public AttackCommand(Unit damaged, Unit attacker) : base(attacker)
    {
        this.damagedUnit = damaged;
        this.damage = attacker.GetStatus();
    }

    /// <summary>
    /// Only unit-on-unit attacks do anything; in any other case the command is created already
    /// done.
    /// </summary>
    public AttackCommand(Actor damagedUnit, Actor attacker) : base(attacker)
    {
        if (damagedUnit is Unit && attacker is Unit)
        {
            this.damagedUnit = (Unit)damagedUnit;
            this.damage = ((Unit)attacker).GetStatus();
        }
        else
            done = true;
    }
    /// <summary>
    /// Damage comes from the given Status, such as a fixed collision hit, and the source actor need
    /// not be a Unit.
    /// </summary>
    public AttackCommand(Actor damagedUnit, Status attackDamage, Actor actor) : base(actor)
    {
        if (damagedUnit is Unit)
        {
            this.damagedUnit = (Unit)damagedUnit;
            this.damage = attackDamage;
        }
        else
            done = true;
    }

    public override void Excute()
    {
        if(done)
            return;
        damagedUnit.Damaged(damage);
        done = true;
    }
}

public class EnemyDieCommand : Command
{
    public EnemyDieCommand(Enemy e) : base(e)
    {

    }

    /// <summary>
    /// The constructor accepts only an Enemy, so this cast holds. The command finishes in one call.
    /// </summary>
    public override void Excute()
    {
        ((Enemy)owner).OnDie();
        done = true;
    }
}
