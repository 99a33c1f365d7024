/*
 * Shared turn logic for the player and enemies, with three states: Normal, Stun (counted turns of
 * zero-length moves) and Slip (the last move repeats each turn until blocked). Move queues a
 * MoveCommand and records its direction. Bumping while slipping stuns the unit, queues 15
 * self-damage and releases the turn lock. The animation state is chosen during the turn and played
 * by AnimPlay.
 */
using UnityEngine;

public class Unit : Actor
{
    public enum State { Normal, Stun, Slip};
    public enum AnimState { Idle, Move, Slip, Attack, CantMove};
    public State state;
    [SerializeField] protected Status status = new Status();
    /// <summary>
    /// The last real move direction, repeated while slipping; Spaider uses it to find the cell
    /// behind itself.
    /// </summary>
    protected Vector3 prevInput = Vector3.zero;
    protected Animator anim;
    protected AnimState animState;
    /// <summary>
    /// Turns left in a timed state, counted down only by Counting on stunned moves.
    /// </summary>
    int count = 0;
    public override void Init()
    {
        base.Init();
        anim = GetComponent<Animator>();
    }

    public override bool ActorUpdate()
    {
        // Resets to Idle each turn; later calls in the turn override it.
        SetAnimState(AnimState.Idle);
        if (isDead())
        {
            return false;
        }
        // A slipping unit repeats its last move, and the false return tells subclasses to skip
        // their own action.
        if (state == State.Slip)
        {
            Move(prevInput);
            return false;
        }
        return true;
    }

    public override void Hit(Actor other)
    {
        if(other.type == CellType.Trap)
        {
            ((TrapItem)other).TrapActive(this);
        }
    }

    public override void Bump()
    {
        if (state == State.Slip)
        {
            SetState(State.Stun, 4);
            GameManager.instance.SetCommand(new AttackCommand(this, new Status(0, 0, 15), this));
            GameManager.instance.SetTurnLock(false, this);
        }
    }
    public virtual void Walk() { }
    public void Move(Vector3 vec)
    {
        // A stunned unit queues a zero-length move in place of the requested one and counts down
        // its stun.
        if (state == State.Stun)
        {
            GameManager.instance.SetCommand(new MoveCommand(Vector3.zero, this));
            Counting();
        }
        else
        {
            SetAnimState(AnimState.Move);
            GameManager.instance.SetCommand(new MoveCommand(vec, this));
            // Not updated while stunned, so it keeps the last real direction.
            prevInput = vec;
        }
    }
    public bool isDead()
    {
        return status.isDead;
    }
    public virtual void Damaged(Status damage)
    {
        status.Hp -= damage.Attack;
        SoundManager.instance.Play("Hit", true, 1);
    }
    public virtual void Stuning()
    {

    }
    public Status GetStatus() { return status; }

    public void SetState(State s, int count)
    {
        this.state = s;
        this.count = count;
    }

    /// <summary>
    /// play=true starts the clip at once; otherwise it waits for AnimPlay later in the turn.
    /// </summary>
    public void SetAnimState(AnimState state, bool play = false)
    {
        animState = state;

        if(play)
        {
            AnimPlay();
        }
    }

    /// <summary>
    /// With Stun 4, four stunned Move calls each play the stun effect, and the fourth also returns
    /// the unit to Normal. With a count of 0 nothing happens here.
    /// </summary>
    void Counting()
    {
        if (count > 0)
        {
            count--;
            if (count == 0)
                state = State.Normal;
            Stuning();
        }
    }
    protected void AnimPlay()
    {
        switch (animState)
        {
            case AnimState.Idle:
                anim.Play("Base Layer.Unit_idle", 0);
                break;
            case AnimState.Move:
                anim.Play("Base Layer.Unit_Move", 0);
                break;
            case AnimState.Slip:
                anim.Play("Base Layer.Unit_Slip", 0);
                break;
            case AnimState.Attack:
                anim.Play("Base Layer.Unit_Attack", 0);
                break;
            case AnimState.CantMove:
                anim.Play("Base Layer.Unit_CantMove", 0);
                break;
        }
    }

}
