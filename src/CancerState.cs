/*
 * Drives a monster that crawls along surfaces toward the player, leaps at it when close and in
 * view, then jumps clear and flees before resuming the chase. Each phase is a brain delegate
 * swapped with SetState, and the collision callback moves the attack jump on to JumpOutOfPlayer or
 * FleePlayer. The single timer field serves as the attack cooldown: JumpOnPlayer sets it to
 * attackDelay, FleePlayer counts it down, and FollowPlayer only allows a new jump once it is below
 * zero. The monster must carry a SurfaceSteering component.
 */
using UnityEngine;

public class CancerState : State
{
	float timer;

	float attackRange = 3.5f;
	float attackDelay = 1;

	SurfaceSteering surfaceSteering;
	public CancerState(Monster m)
	{
		SetState(null, FollowPlayer);
		monster = m;
		// GetComponent returns null when the component is missing, and the next line would then
		// throw.
		surfaceSteering = monster.GetComponent<SurfaceSteering>();
		surfaceSteering.UpdateStats();
	}

	/// <summary>
	/// Static, so all instances share one count of JumpOutOfPlayer calls that did not find a usable
	/// landing velocity.
	/// </summary>
	static int compteurDegueulasse = 0;
	
	public void FollowPlayer()
	{
		// A speed of 4.5 units per second plays the animation at normal speed 1; standing still
		// freezes it.
		monster.animator.speed = monster.rb.velocity.magnitude / 4.5f;
		timer -= Time.fixedDeltaTime;
		Vector3 vecDist = monster.playerTr.position - monster.transform.position;
		float horDist = 3f;

		Vector3 planePos = monster.transform.position;
		planePos.y = 0;

		Vector3 playerPos = monster.playerTr.position;
		playerPos.y = 0;

		//distance pour jump
		if (vecDist.magnitude < attackRange && timer < 0) {
			if (MonsterPhysics.HasALineOfSight(monster.playerTr.position, monster.center)) {
				if (MonsterPhysics.isOnFieldOfView(monster.playerTr.position, 30, monster.center))
				{
					monster.rb.useGravity = true;
					SetState(null, JumpOnPlayer);
				}
				else
				{
					surfaceSteering.RotateTowardPlayer(600);
				}
			}
		} else if (surfaceSteering.OnPlanNormal == Vector3.down && Vector3.Distance(planePos, playerPos) < horDist && MonsterPhysics.PlayerSeeTarget(monster.transform.position, 40, monster.playerTr,monster.gameObject)) {
			// This branch runs while the monster clings to a ceiling (plane normal down), is
			// within 3 horizontal units of the player, and the player can see it. It drops by
			// enabling gravity, disabling steering and resetting the plane normal to up.
			monster.rb.useGravity = true;
			surfaceSteering.enabled = false;
			surfaceSteering.OnPlanNormal = Vector3.up;
		}
		//distance pour arret
		else {

			surfaceSteering.Seek(monster.playerTr.position);
			
		}
	}



	public void TurnTowardPlayer()
	{
	}



	public void JumpOnPlayer()
	{
		// Aims at 45 degrees. A NaN vertical component means no real launch speed exists, so the
		// brain stays JumpOnPlayer and tries again on the next update.
		Vector3 jumpOnPlayer = Parabolic.BallisticVel(monster.player.GetPlayerCenter, monster.transform.position, 45);
		if (!float.IsNaN(jumpOnPlayer.y)) {
			timer = attackDelay;
			monster.rb.velocity = jumpOnPlayer;
			SetState(null, OnAttackJump);
			Obtavik.GameManager.gm.PlaySoundOnTarget("CrabosAttack",monster.gameObject);
		}
	}


	public void OnAttackJump()
	{
	}

	public override void OnCollisionStay(Collision coll)
	{
		base.OnCollisionStay(coll);
		Player_Move player = coll.gameObject.GetComponent<Player_Move>();
		Monster otherMonster = coll.gameObject.GetComponent<Monster>();

		// During the attack jump, touching the player deals damage at the first contact point and
		// then jumps off. Touching anything that is not a monster ends the attack in FleePlayer.
		if (brain == OnAttackJump && player != null)
		{
			monster.DamagePlayer(player, coll.contacts[0].point, monster.rb.velocity.normalized);
			SetState(null, JumpOutOfPlayer);
		}
		else if (brain == OnAttackJump && otherMonster == null)
		{
			SetState(null, FleePlayer);
		}
		//peut etre on pourra enlever ceci quand il volera
		else if (brain == OnFleeJump && otherMonster == null && player == null)
		{
			SetState(null, FleePlayer);
		}
	}

	void JumpOutOfPlayer()
	{
		Vector3 vecLocalPlayer = monster.transform.position - monster.playerTr.position;

		// The landing point is 4.5 units from the monster's center, in the direction away from the
		// player. The ray is cast downward from 2 units below the room's vertical extent.
		Vector3 target = monster.center.position+ vecLocalPlayer.normalized*4.5f;

		target.y = monster.room.roomBounds.extents.y - 2;
		

		Ray r = new Ray( target,-Vector3.up);

		compteurDegueulasse++;
		RaycastHit h;
		if (Physics.Raycast(r, out h))
		{
			Vector3 calcOutPlayer = Parabolic.BallisticVel(h.point, monster.transform.position, 45);
			if (!float.IsNaN(calcOutPlayer.y))
			{
				compteurDegueulasse = 0;
				monster.rb.velocity = calcOutPlayer;
				SetState(null, OnFleeJump);
			}
		}
		// The counter rises on every call and resets only on success. After more than three
		// misses, the state moves to OnFleeJump without setting a new velocity.
		if (compteurDegueulasse > 3)
		{
			compteurDegueulasse = 0;
			SetState(null, OnFleeJump);
		}


	}
	public override void OnUpdate()
	{
		base.OnUpdate();
	}


	public void OnFleeJump()
	{ }

	public void FleePlayer()
	{
		surfaceSteering.Evade(monster.playerTr.position, monster.playerRb.velocity);
		timer -= Time.fixedDeltaTime;
		// Flees until the timer set by JumpOnPlayer runs out, then resumes the chase.
		if (timer < 0) {
			SetState(null, FollowPlayer);
		}
	}

}
