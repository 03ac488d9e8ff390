/*
 * Bullet trajectory kinds, from Foward and Parabolic to Curve, Egg and Laser.
 */
using UnityEngine;

public enum MBulletType
{
	Foward,
	Parabolic,
	Curve,
	Egg,
	Laser
}
