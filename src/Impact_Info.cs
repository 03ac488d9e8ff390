/*
 * Describes a hit: object struck, world point, incoming direction and surface normal.
 */
using UnityEngine;

public struct Impact_Info
{
	public GameObject impacted;
	public Vector3 posInWorld;
	public Vector3 direction;
	public Vector3 normal;
}
