/*
 * Acts on every other update: the turn flag flips each time, and on active turns the slime steps
 * toward the player if it is within traceDist.
 */
using UnityEngine;

public class Slime : Enemy
{
    bool turn;
    public override bool ActorUpdate()
    {
        if (!base.ActorUpdate())
        {
            return false;
        }
        turn = !turn;
        if (turn)
        {
            if (DistCalculation() <= traceDist)
            {
                Vector3 dir = DirCalculation(GameManager.instance.GetPlayer().pos);
                Move(dir);
            }
        }
        AnimPlay();
        return true;
    }
}
