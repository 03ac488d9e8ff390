/*
 * Four small enums: effect stacking mode, debug tabs, animation playback mode, loot kinds.
 */
using UnityEngine;

[System.Serializable]
public enum EffectAddMod
{
    Mult=0,
    Add=1,
}

public enum DEBUG_TABS
{
	PERFORANCES,
	MAP,
	SCENE
}

public enum ANIM_MODE
{
	ONCE,
	PING_PONG
}

public enum LootType
{
    LIFE,
	COIN,
	ARMOR,
	MAX
}
