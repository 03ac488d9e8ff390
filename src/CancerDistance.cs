using UnityEngine;

public class CancerDistance : Monster
{
	/// <summary>
	/// Adds nothing to the base reset.
	/// </summary>
	public override void Reset ()
	{
		base.Reset();
	}
}
