/*
 * Stays invisible at alpha 0 until the player comes within traceDist. Its first turn in range only
 * makes it reappear; on later turns it chases, or within attackDist attacks every third turn.
 * Outside traceDist it hides again, and unlike Turtle it still takes damage while hidden.
 */
using UnityEngine;

public class Worm : Enemy
{
    bool isHide = false;
    /// <summary>
    /// Appear does not reset this, so the countdown carries across hide and appear cycles.
    /// </summary>
    int attackCount = 3;
    SpriteRenderer render;
    public override void Init()
    {
        base.Init();
        render = GetComponentInChildren<SpriteRenderer>();
        Hide();
    }
    public override bool ActorUpdate()
    {
        if (!base.ActorUpdate())
        {
            return false;
        }
        int dist = DistCalculation();
        if (dist <= attackDist)
        {
            // Surfacing takes up the whole turn.
            if (isHide)
                Appear();
            else
            {
                attackCount--;
                if (attackCount == 0)
                {
                    attackCount = 3;
                    GameManager.instance.SetCommand(new AttackCommand(GameManager.instance.GetPlayer(), this));
                }
            }
        }
        else if (dist <= traceDist)
        {
            if (isHide)
                Appear();
            else
            {
                Vector3 dir = DirCalculation(GameManager.instance.GetPlayer().pos);
                Move(dir);
            }
        }
        else if (!isHide)
            Hide();
        AnimPlay();
        return true;
    }
    void Hide()
    {
        isHide = true;
        Color c = render.color;
        // Only alpha changes, so any tint is kept.
        c.a = 0;
        render.color = c;
    }
    void Appear()
    {
        isHide = false;
        Color c = render.color;
        c.a = 1;
        render.color = c;
    }
}
