using System.Collections; 			// required for Coroutines
using System.Collections.Generic;   // required for List
using UnityEngine;

public class ZombieWander : Monster
{
    private float maxForceFactor = 3.0f;

    public override void Reset()
    {
        base.Reset();
        // Reset always drops it back into its wander movement.
        SetMouvState(new ZombieWanderState(this));
    }
}
