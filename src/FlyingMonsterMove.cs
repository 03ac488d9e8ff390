/*
 * A movement state with two modes. MoveTowardPlayer seeks the player until within stoppingRadius
 * horizontally, then Idle holds the spot reached. Idle returns to seeking once the player leaves
 * the radius and the Shoot attack is not charging. The constructor also installs that Shoot attack
 * and configures the FlyingSteering component on the same object.
 */
using UnityEngine;

public class FlyingMonsterMove : State
{

	public float heightFly;
	FlyingMonster fm;
	FlyingSteering flyingSteering; 


	public FlyingMonsterMove(Monster m, float height)
	{
		// m must be a FlyingMonster; otherwise fm is null and the GetComponent call below throws.
		fm = m as FlyingMonster;
		monster = fm;
		heightFly = height;
		flyingSteering = fm.GetComponent<FlyingSteering>();
		flyingSteering.UpdateStats();
		flyingSteering.slowingRadius = fm.stoppingRadius;
		SetState(null,MoveTowardPlayer);
		fm.SetAttackState(new Shoot(fm,true));
	}


	public void MoveTowardPlayer()
	{
		RotateTowardPlayer(fm.turnSpeed);
		flyingSteering.Seek(monster.playerTr.position);
		fm.GoBackToHeight();


		
		if(fm.DistXZToPlayer < fm.stoppingRadius)
		{
			// The spot reached becomes the anchor that Idle steers back to with Arrival.
			fm.positionLimit = fm.transform.position;
			SetState(null,Idle);
		}

	}
	public void Idle()
	{

		flyingSteering.Arrival(fm.positionLimit);

		RotateTowardPlayer(fm.turnSpeed);
		fm.GoBackToHeight();

		// This assumes the attack state is still the Shoot set in the constructor.
		Shoot shootAttack = fm.attackState as Shoot;
		if(fm.DistXZToPlayer > fm.stoppingRadius && !shootAttack.isCharging() )
			SetState(null,MoveTowardPlayer);

	}

	public void RotateTowardPlayer(float angleSpeed)
	{
		Vector3 cp = Vector3.Cross(monster.VecToPlayer, monster.transform.right);
		Quaternion lookRot = Quaternion.LookRotation(monster.VecToPlayer, Vector3.up);	
		// The turn is capped at turnSpeed degrees per second.
		monster.transform.rotation = Quaternion.RotateTowards(fm.transform.rotation,lookRot,angleSpeed* Time.deltaTime );
	}
}
