using UnityEngine;
using System;

/// <summary>
/// Serialized by name order, so inserting entries shifts saved values.
/// </summary>
[System.Serializable]
public enum StatIdentifier
{
    MAX_LIFE,
    MAX_ARMOR,
    MOVE_SPEED,
    FIRE_RATE,
    COOLDOWN_TIME,
    RELOADING_TIME,
    DMG_TAKEN,
    DMG_GIVEN,
    DMG_CAC,
    DMG_PRIMARY,
	DMG_SECONDARY,
    DOT // Damage Over Time
}
