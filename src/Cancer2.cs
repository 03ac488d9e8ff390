/*
 * A monster that plays a taunt sound on spotting the player and gets a fresh CancerState for
 * movement on each reset.
 */
using UnityEngine;

public class Cancer2 : Monster
{
	public override void SpotPlayer(bool warnedByFriends)
	{
		base.SpotPlayer(warnedByFriends);
		Obtavik.GameManager.gm.PlaySoundOnTarget("CrabosTaunted", gameObject);

	}

	public override void Reset ()
	{
		base.Reset();
		SetMouvState(new CancerState(this));
	}

}
