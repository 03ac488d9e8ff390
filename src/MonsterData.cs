/*
 * Serializable per-monster level settings; FlyingMonster reads height and followPlayerHeight from
 * it.
 */
using UnityEngine;

[System.Serializable]
public class MonsterData
{
	public float height;
	public bool followPlayerHeight;

	public StartState startState;
	public bool activeByEvent;
}
