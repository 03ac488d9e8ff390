/*
 * Makes steering work for flying monsters. Gravity stays off and the movement plane is always
 * horizontal. Vertical steering is dropped before each move. Rotation is skipped while a flying
 * monster controls its own rotation. Pushes of magnitude 20 or less are ignored.
 */
using UnityEngine;


public class FlyingSteering : Steering
{

    protected override void GroundGravityCheck()
    {
        monster.rb.useGravity = false;
        OnPlanNormal = Vector3.up;

    }

    public override void UpdateRotation()
    {
        if(monster is FlyingMonster && (monster as FlyingMonster).controlRotation == true){
            return;
        }else{
            base.UpdateRotation();
        }
    }

    public override void OnAddForce(Vector3 force, ForceMode forceMode)
    {

        // Only forces above 20 reach the base reaction, so a force of 15 does nothing.
        if (force.magnitude > 20)
        {
            base.OnAddForce(force, forceMode);
            return;
        }

    }

    public override void FixedUpdate ()
    {
		if (!CheckActive ())
			return;

		UpdateStats ();

		// Ordre des méthodes important !
		StayWithinWalls ();
		CollisionAvoidance ();
		Separation ();
		GroundGravityCheck ();
        // Steering is zeroed on y before Move, so altitude changes only through velocity set
        // elsewhere.
        steering.y = 0;
        Move ();

		UpdateRotation ();

	}
}
