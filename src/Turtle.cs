/*
 * Alternates between hidden and visible phases. While hidden, with a darkened sprite, it ignores
 * damage and only counts down. While visible it attacks every second turn in attackDist, chases
 * within traceDist, or wanders to random cells.
 */
using UnityEngine;

public class Turtle : Enemy
{
    bool isHide = false;
    bool needNewPos = false;
    /// <summary>
    /// Turns left in the current phase: 3 after Hide and 4 after Appear.
    /// </summary>
    int actionCount = 0;
    /// <summary>
    /// Appear sets this to 2 before the turtle can attack, so the first attack lands on its second
    /// turn in range.
    /// </summary>
    int attackCount = 0;
    SpriteRenderer render;
    Vector3 rPos = Vector3.zero;
    /// <summary>
    /// Starts hidden; the roll replaces the 3 that Hide sets, so the first hiding lasts 1 to 4 turns.
    /// </summary>
    public override void Init()
    {
        base.Init();
        render = GetComponentInChildren<SpriteRenderer>();
        Hide();
        actionCount = Random.Range(1, 5);
    }
    public override bool ActorUpdate()
    {
        if (!base.ActorUpdate())
        {
            return false;
        }
        if (isHide)
        {
            actionCount--;
            if (actionCount == 0)
            {
                Appear();
            }
        }
        else
        {
            // The turn on which Hide runs still carries out the visible behaviour below; Appear,
            // by contrast, uses up its turn.
            actionCount--;
            if (actionCount == 0)
            {
                Hide();
            }
            int dist = DistCalculation();
            if (dist <= attackDist)
            {
                // The countdown runs only while in range and keeps its value when the player steps
                // away.
                attackCount--;
                if (attackCount == 0)
                {
                    attackCount = 2;
                    GameManager.instance.SetCommand(new AttackCommand(GameManager.instance.GetPlayer(), this));
                }
            }
            else if (dist <= traceDist)
            {
                Vector3 dir = DirCalculation(GameManager.instance.GetPlayer().pos);
                Move(dir);
                // Marks the wander target stale so wandering later picks a fresh one.
                needNewPos = true;
            }
            else
            {
                if (needNewPos)
                {
                    rPos = GameManager.instance.Level.GetRandomPos();
                    needNewPos = false;
                }
                Vector3 dir = DirCalculation(rPos);
                // The same rule as Spaider: a new destination is chosen once reached or when no
                // path is found.
                if (dir + pos == rPos || dir == Vector3.zero)
                {
                    needNewPos = true;
                }
                Move(dir);
            }
        }
        AnimPlay();
        return true;
    }
    void Hide()
    {
        actionCount = 3;
        isHide = true;
        // Only RGB is dimmed to 0.2; alpha stays as it was.
        Color c = render.color;
        c.r = 0.2f;
        c.b = 0.2f;
        c.g = 0.2f;
        render.color = c;
    }
    void Appear()
    {
        actionCount = 4;
        attackCount = 2;
        isHide = false;
        Color c = render.color;
        c.r = 1;
        c.b = 1;
        c.g = 1;
        render.color = c;
    }
    public override void Damaged(Status damage)
    {
        // Hits while hidden are ignored entirely, with no HP loss, sound or HP bar.
        if (!isHide)
        {
            base.Damaged(damage);
        }
    }
}
