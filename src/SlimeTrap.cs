using UnityEngine;

public class SlimeTrap : TrapItem
{
    /// <summary>
    /// Sets the unit sliding with a count of 0 and locks turns on it, until something stops the
    /// slide, such as Unit.Bump or SpaiderTrap.
    /// </summary>
    public override void TrapActive(Unit u)
    {
        u.SetState(Unit.State.Slip, 0);
        GameManager.instance.SetTurnLock(true, u);
    }
}
