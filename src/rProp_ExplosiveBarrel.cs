/*
 * Barrel that, once hit, explodes a single time at the hit point and is destroyed.
 */
using UnityEngine;

public class rProp_ExplosiveBarrel : Prop
{
	bool hasBeenTriggered = false;
	public override void takeDamage(Vector3 hitForce, Vector3 hitPoint, float fDamageAmount)
	{
		base.takeDamage(hitForce, hitPoint, fDamageAmount);
		// Destroy takes effect at frame end, so this flag stops a second hit in the same frame
		// from exploding again.
		if(!hasBeenTriggered)
		{
			hasBeenTriggered = true;
			PassifUtility.Explosion(hitPoint, 5, 60, 50);
		}
		Destroy(gameObject);
	}
}
