/*
 * A monster that moves only through random parabolic jumps with rolling, configured by its rolling
 * time and jump distance range. It damages the player on every collision with them.
 */
using UnityEngine;

public class Hellgehog : Monster 
{
	public float rollingTime = 0.5f;
	public int minJumpDistance = 15;
	public int maxJumDistance = 25;

	public float RollingTime
	{
		get{ return rollingTime; }
		set{ rollingTime = value; }
	}
	
	public int MinJumpDistance
	{
		get{ return minJumpDistance; }
		set{ minJumpDistance = value; }
	}

	public int MaxJumDistance
	{
		get{ return maxJumDistance; }
		set{ maxJumDistance = value; }
	}	

	public override void Start ()
	{
		base.Start();
	}

	public override void Reset()
	{
		base.Reset();
		// A null brain leaves all motion to the jump state.
		SetMouvState(new RandomParabolicJumpRolling(this,rollingTime,minJumpDistance,maxJumDistance));

		SetBrainState(null);
	}
	

	public override void OnCollisionEnter (Collision coll)
	{
		base.OnCollisionEnter (coll);
		Player_Move player = coll.gameObject.GetComponent<Player_Move>();

		if(player != null)
		{
			// There is no once-per-contact flag, so each collision with the player deals damage,
			// aimed along the current velocity.
			DamagePlayer(player,coll.contacts[0].point,rb.velocity.normalized);
		}
	}

	public override void AddForce(Vector3 force, ForceMode forceMode = ForceMode.Impulse)
	{
		// External forces go to the move state rather than the rigidbody, so mouvState must
		// already be set by Reset.
		mouvState.AddForce(force,forceMode);
	}
}
