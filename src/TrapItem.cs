/*
 * Base for traps: when a unit steps onto a Trap cell, Unit.Hit calls TrapActive. The base version
 * does nothing.
 */
using UnityEngine;

public class TrapItem : Item
{
    public virtual void TrapActive(Unit u)
    {

    }
}
