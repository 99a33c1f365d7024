using UnityEngine;

public class SpaiderTrap : TrapItem
{
    /// <summary>
    /// Stuns the unit for 5 counted turns.
    /// </summary>
    public override void TrapActive(Unit u)
    {
        u.SetState(Unit.State.Stun, 5);
    }
}
