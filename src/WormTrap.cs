/*
 * Damages the unit that steps on it by its serialized damage Status's Attack; MoveCommand then
 * deletes the trap.
 */
using UnityEngine;

public class WormTrap : TrapItem
{
    [SerializeField] Status damage;
    public override void TrapActive(Unit u)
    {
        u.Damaged(damage);
    }
}
