/*
 * Chases the player within traceDist. Otherwise it wanders to random cells and, every few
 * wandering turns, places its dropItem's prefab as a trap behind itself.
 */
using UnityEngine;

public class Spaider : Enemy
{
    /// <summary>
    /// The first trap comes after 10 wandering turns, and later ones every 5.
    /// </summary>
    int trapCount = 10;
    Vector3 rPos = Vector3.zero;
    bool needNewPos = true;

    public override bool ActorUpdate()
    {
        if (!base.ActorUpdate())
        {
            return false;
        }
        if (DistCalculation() <= traceDist)
        {
            Vector3 dir = DirCalculation(GameManager.instance.GetPlayer().pos);
            needNewPos = true;
            Move(dir);
        }
        else
        {
            // Counts only while wandering; the trap is placed on the cell behind the last move,
            // when that cell is free.
            trapCount--;
            if (trapCount == 0)
            {
                trapCount = 5;
                // Requires dropItem to be an EquipItem, whose Use spawns its prefab.
                if (GameManager.instance.Level.CheckBuffer(pos - prevInput, CellType.None))
                    ((EquipItem)dropItem).Use(pos - prevInput);
            }
            if (needNewPos)
            {
                rPos = GameManager.instance.Level.GetRandomPos();
                needNewPos = false;
            }
            Vector3 dir = DirCalculation(rPos);
            // A turn without a step gives back its countdown tick.
            if (dir == Vector3.zero)
                trapCount++;
            // A new destination is chosen once the next step reaches rPos or no path is found.
            if (dir + pos == rPos || dir == Vector3.zero)
            {
                needNewPos = true;
            }
            Move(dir);
        }
        AnimPlay();
        return true;
    }
}
