/*
 * Extends the random jumper with rolling along the ground. Jumps keep within 45 degrees of the
 * current heading. When no jump target is found, or after a landing, the monster rolls for
 * rollingTime before trying again. Other impacts bounce, using the velocity recorded in OnUpdate
 * before the physics step changed it.
 */
using UnityEngine;

public class RandomParabolicJumpRolling : RandomParabolicJump
{
    Vector3 velSave;
    float rollingTime;
    float timer;

    public RandomParabolicJumpRolling(Monster m,float rollingTime = 1.5f, int minDist = 4, int maxDist = 17, int maxHeight = 10) : base(m, minDist, maxDist, maxHeight) {

        this.rollingTime = rollingTime;
    }

    public override void JumpDecision()
    {
        // The 45 is the angle variation, so the new direction stays within 45 degrees either side
        // of the current horizontal velocity.
        if (Parabolic.RandomJump(monster, room, minDist, maxDist,45))
        {
            SetState(null, OnAir);

        }
        else
        {
            SetState(null, RollingDecision);
            timer = 0;
        }
    }

    public void RollingDecision() {

        // Tops the speed up to MoveSpeed along the current direction. A zero velocity normalizes
        // to zero and stays still.
        if (monster.rb.velocity.magnitude < monster.m_statBase.MoveSpeed.Value ) {
                monster.rb.velocity = monster.rb.velocity.normalized * monster.m_statBase.MoveSpeed.Value;

        }
        // The roll timer runs faster with a higher move-speed factor. With factor 2, a 1.5 second
        // roll ends after 0.75 seconds.
        timer += Time.fixedDeltaTime* monster.CurrentStat.MoveSpeed.Factor;
        if ( timer > rollingTime )
        {
            SetState(null,JumpDecision);

        }
    }
    public override void OnAir()
    {
    }

    public override void OnCollisionEnter(Collision coll)
    {
        base.OnCollisionEnter(coll);
        bool isUp = (velSave.y > 0);
        // A landing needs a contact normal with an up component above 0.2, a saved velocity that
        // was not rising, and the OnAir brain.
        bool isOnFloor = (Vector3.Dot(coll.contacts[0].normal, Vector3.up) > 0.2);

        if (isOnFloor && !isUp && brain == OnAir) {
            isOnGround = true;
            timer = 0;
            SetState(null, RollingDecision);

        }
        else
        {
            // Uses the velocity recorded in OnUpdate because the collision has already altered
            // rb.velocity.
            monster.rb.velocity = MonsterPhysics.bounce(velSave, coll.contacts[0].point, coll.contacts[0].normal,0.9f);

        }
    }
    /// <summary>
    /// Left empty so the base landing check, which would restart JumpDecision, does not run here.
    /// </summary>
    public override void OnCollisionStay(Collision coll)
    {
    }
    public override void OnCollisionExit(Collision coll)
    {
        base.OnCollisionExit(coll);
        isOnGround = false;
        hasCollided = false;
    }

    public override void OnUpdate()
    {
        // Records the velocity before the brain runs, for use by the collision bounce.
        velSave = monster.rb.velocity;
        base.OnUpdate();
    }


}
