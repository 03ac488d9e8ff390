using UnityEngine;

public class CancerDistance : Monster
{
	/// <summary>
	/// Shoots at the player from where it stands.
	/// </summary>
	public override void Reset ()
	{
		base.Reset();
		SetAttackState(new Shoot(this, true));
	}
}
