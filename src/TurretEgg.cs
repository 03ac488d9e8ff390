using System.Collections; 			// required for Coroutines
using System.Collections.Generic;   // required for List
using UnityEngine;

public class TurretEgg : Turret
{
    /// <summary>
    /// Create an egg as bullet
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        // Egg turrets reset straight into firing eggs, replacing the base brain.
        baseDirection = head.forward;
        SetBrainState(LauchEgg);
        SetAttackState(new Shoot(this, true, true));
    }

    void LauchEgg()
    {

    }
}
