/*
 * Passive kinds, with MAX following the last one as their count (4).
 */
using UnityEngine;
using Obtavik;

public enum MPassifType
{
	NORMAL,
	SPEED, 
	LIFE,
	EXPLODE,
	MAX
}
