/*
 * A monster that alternates jumping and shooting. OnRandomJump waits until the jump state reports
 * ground and there is a line of sight from center to the player, then installs Shoot. OnShoot,
 * after one bullet, drops the attack and starts a new jump.
 */
using UnityEngine;

public class HellgehogShooter : Monster {

	public override void Start ()
	{
		base.Start();
	}
	
	public override void Reset()
	{
		base.Reset();
		SetMouvState(new RandomParabolicJump(this,4,17));

	    SetBrainState(OnRandomJump);
	}

	public void OnRandomJump()
	{
		RandomParabolicJump jump = mouvState as RandomParabolicJump;
		if(jump != null && jump.IsOnGround && MonsterPhysics.HasALineOfSight(playerTr.position,center))
		{
			SetAttackState(new Shoot(this,true));
			SetBrainState(OnShoot);
		}
	}
	
	public void OnShoot()
	{
		if(((Shoot)attackState).HasShotXBullet(1))
		{
			SetAttackState(null);


			// A new jump state is built each cycle rather than reusing the previous one.
			SetMouvState(new RandomParabolicJump(this,4,17));


			SetBrainState(OnRandomJump);
		}
	}

	public override void OnCollisionEnter (Collision coll)
	{
		base.OnCollisionEnter (coll);
		Player_Move player = coll.gameObject.GetComponent<Player_Move>();

		if(player != null)
		{
			DamagePlayer(player,coll.contacts[0].point,rb.velocity.normalized);
		}
	}
}
