/*
 * A monster that hovers at a target height measured from its room's origin, with gravity off.
 * Reset hands movement to FlyingMonsterMove, which calls GoBackToHeight each frame.
 */
using UnityEngine;

[System.Serializable]
public class FlyingMonster : Monster
{
	[SerializeField]
	public float heightFly;
	[HideInInspector]
	public Vector3 positionLimit;
	[HideInInspector]
	public bool controlRotation;
	[HideInInspector]
	public float stoppingRadius = 7;
	[HideInInspector]
	public float turnSpeed = 100;
	

	public override void SpotPlayer(bool warnedByFriends)
	{
		base.SpotPlayer(warnedByFriends);

	}

	public override void Awake ()
	{
		base.Awake();
		controlRotation = false;
	}

	public override void Active()
	{

		// The hover height comes from the level design data when present, otherwise from the
		// spawn's local y.
		if(levelDesignData != null)
		{
			heightFly = levelDesignData.height;
		}
		else
		{
			heightFly = transform.localPosition.y;
		}
		base.Active();
		rb.useGravity = false;
	}

	public override void Reset()
	{
		base.Reset();
		SetMouvState(new FlyingMonsterMove(this,heightFly));
		rb.useGravity = false;
		controlRotation = true;
	}

	public void GoBackToHeight()
	{
		float forceUp = 5;
		if(levelDesignData != null && levelDesignData.followPlayerHeight)
		{
			// With followPlayerHeight, the target is recomputed on every call as one unit above
			// the player, in room space.
			heightFly = playerRb.position.y - room.transform.position.y + 1;
		}
		// A ±1 dead band applies. With heightFly 5, it pushes up below 4, pushes down above 6, and
		// does nothing in between; Acceleration mode ignores mass.
		if(transform.position.y - room.transform.position.y< heightFly - 1)
		{
			rb.AddForce(Vector3.up * forceUp, ForceMode.Acceleration);
		}
		else if(transform.position.y - room.transform.position.y> heightFly + 1)
		{
			rb.AddForce(Vector3.down * forceUp, ForceMode.Acceleration);
		}
	}
}
