using UnityEngine;

public class SpaiderTrap : TrapItem
{
    /// <summary>
    /// Stuns the unit for 5 counted turns; a unit that slipped onto it stops, so its turn lock ends.
    /// </summary>
    public override void TrapActive(Unit u)
    {
        u.SetState(Unit.State.Stun, 5);
        GameManager.instance.SetTurnLock(false, u);
    }
}
