using UnityEngine;

/// <summary>
/// MAX marks the count of monster types, not a type itself.
/// </summary>
public enum MonsterType : int
{
	CANCER,
	RUSHER,
	BOUNCER,
	TURRET,
	MAX
}

public enum StartState : int
{
	WANDER,
	AUTO,
	DO_NOTHING,
	RANDOM,
	MAX
}
