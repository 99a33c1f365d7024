/*
 * Shared enemy behaviour: Manhattan distance to the player, a one-step direction taken from an A*
 * path, a timed HP bar on damage, and a rank-based score with a possible item drop on death.
 * Subclasses call DistCalculation and DirCalculation in their ActorUpdate and pass the direction
 * to Unit.Move. A killing hit queues an EnemyDieCommand instead of removing the enemy at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : Unit
{
    public enum eRank { D, C, B, A };
    public eRank Rank { get => rank; }
    [SerializeField] eRank rank;

    /// <summary>
    /// Both are distances in Manhattan cells, checked by subclasses.
    /// </summary>
    [SerializeField] protected int traceDist = 3;
    [SerializeField] protected int attackDist = 1;

    [SerializeField] Image img_hpbar;
    [SerializeField] GameObject hpbar;

    /// <summary>
    /// Seconds left to show the HP bar.
    /// </summary>
    float hpbarViewTime = 0;
    bool isViewHpbar = false;

    [SerializeField] protected Item dropItem;

    protected AStar pathFinding;

    /// <summary>
    /// Must run before DirCalculation, which uses pathFinding.
    /// </summary>
    public override void Init()
    {
        base.Init();
        pathFinding = GetComponent<AStar>();
    }
    /// <summary>
    /// A dead enemy skips its turn before the Unit logic runs.
    /// </summary>
    public override bool ActorUpdate()
    {
        if (GetStatus().isDead)
        {
            return false;
        }
        return base.ActorUpdate();
    }


    /// <summary>
    /// The casts truncate toward zero, which suits integer grid positions; an offset of (-2, 3)
    /// gives 5.
    /// </summary>
    public int DistCalculation()
    {
        Vector3 dist = GameManager.instance.GetPlayer().transform.position - transform.position;
        return Mathf.Abs((int)dist.x) + Mathf.Abs((int)dist.y);
    }
    /// <summary>
    /// Takes the offset from pos to FinalNodeList[1], the node after the path's first one. For
    /// example, pos (4,4) and node (5,4) give (1,0).
    /// </summary>
    protected Vector3 DirCalculation(Vector3 tPos)
    {
        Vector3 vec = Vector3.zero;
        pathFinding.PathFinding(pos, tPos);
        float x = 0;
        float y = 0;
        // If the lookup fails, for instance on a path shorter than two nodes, the error is
        // swallowed and (0,0) is returned.
        try
        {
            x = pathFinding.FinalNodeList[1].x - pos.x;
            y = pathFinding.FinalNodeList[1].y - pos.y;
        }
        catch
        {

        }
        vec.x = x;
        vec.y = y;
        return vec;
    }
    public override void Damaged(Status damage)
    {
        base.Damaged(damage);
        // Every hit adds 3 seconds; the countdown coroutine starts only when the bar is not
        // already showing.
        hpbarViewTime += 3f;
        if (!isViewHpbar)
        {
            isViewHpbar = true;
            StartCoroutine(DamagedCo());
        }
        // The cast to float makes 30/100 give 0.3 instead of integer 0.
        img_hpbar.fillAmount = (float)(GetStatus().Hp) / GetStatus().MaxHp;
        if (isDead())
        {
            GameManager.instance.SetCommand(new EnemyDieCommand(this));
        }

    }
    /// <summary>
    /// Counts the view time down by frame time, then hides the bar and clears the flag so a later
    /// hit can start a new countdown.
    /// </summary>
    IEnumerator DamagedCo()
    {
        hpbar.SetActive(true);
        do
        {
            yield return null;
            hpbarViewTime -= Time.deltaTime;
        } while (hpbarViewTime > 0);

        hpbarViewTime = 0;
        isViewHpbar = false;
        hpbar.SetActive(false);
    }
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so rank D yields 90..110.
    /// </summary>
    int GetScore()
    {
        int score = 0;
        switch (Rank)
        {
            case eRank.D:
                score = Random.Range(90, 111);
                break;
            case eRank.C:
                score = Random.Range(100, 201);
                break;
            case eRank.B:
                score = Random.Range(400, 501);
                break;
            case eRank.A:
                score = Random.Range(600, 801);
                break;
        }
        return score;
    }

    /// <summary>
    /// Drops the item at the enemy's cell half the time, after the enemy is removed. An enemy
    /// killed while slipping never bumps, so its turn lock ends here.
    /// </summary>
    public void OnDie()
    {
        GameManager.instance.AddScore(GetScore());
        if (state == State.Slip)
            GameManager.instance.SetTurnLock(false, this);
        Delete();
        if(Random.Range(0,2) == 0)
            GameManager.instance.PutItem(dropItem, pos);
    }

    public override void Hit(Actor other)
    {
        base.Hit(other);
        // Walking into the player queues an attack that uses this enemy's stats.
        if (other.type == CellType.Player)
        {
            GameManager.instance.SetCommand(new AttackCommand(other, this));
            SetAnimState(AnimState.Attack, true);
        }
    }
    /// <summary>
    /// Volume falls by 0.1 per cell of distance and is capped at 0.5: within 5 cells it is 0.5, and
    /// at 10 or more cells no sound plays.
    /// </summary>
    public override void Stuning()
    {
        float dist = DistCalculation();
        float volume = 1 - 0.5f * dist / 5;
        if (volume > 0)
            SoundManager.instance.Play("Stun", false, volume > 0.5f ? 0.5f : volume);

        SetAnimState(AnimState.CantMove, true);
    }
    /// <summary>
    /// Uses the same falloff as Stuning. Beyond 10 cells neither the sound plays nor the animation
    /// state is set.
    /// </summary>
    public override void Walk()
    {
        float dist = DistCalculation();
        float volume = 1 - 0.5f * dist / 5;
        if (volume > 0)
        {
            if (state == State.Slip)
            {
                SoundManager.instance.Play("Slip", true, volume > 0.5f ? 0.5f : volume);
                SetAnimState(AnimState.Slip, true);
            }

            else if (state == State.Normal)
            {
                SoundManager.instance.Play("FootStep1", true, volume > 0.5f ? 0.5f : volume);
                SetAnimState(AnimState.Move, true);
            }
        }
    }

}
