/*
 * Makes a monster hop at random around its room. JumpDecision asks Parabolic.RandomJump to set a
 * launch velocity and then waits in OnAir. A downward-moving contact with ground-facing geometry
 * sends it back to JumpDecision, and isOnGround follows these collisions.
 */
using UnityEngine;

public class RandomParabolicJump : State
{
    protected Obtavik.RoomManager room;
    protected int roomSize;
    protected int badDebug;
    protected bool isOnGround;
    protected bool hasCollided;

    protected int minDist = 5;
    protected int maxDist = 17;
    /// <summary>
    /// The constructor values replace the field initializers, so the default minimum distance is 4,
    /// not 5.
    /// </summary>
    public RandomParabolicJump(Monster m, int minDist = 4, int maxDist = 17, int maxHeight = 10)
    {
        this.minDist = minDist;
        this.maxDist = maxDist;
        monster = m;
        room = m.room;
        SetState(null, JumpDecision);
    }

    public virtual void JumpDecision()
    {
        if (RandomJump())
        {

            SetState(null, OnAir);

        }
        else
        {
            // On failure the brain stays JumpDecision, so the jump is retried on every update.
            Debug.Log("IA bug mineur. (Pas de target pour le random jump) ");
        }
    }

    public virtual void OnAir()
    {


    }


    /// <summary>
    /// Jump soudain vers une nouveautée.
    /// </summary>
    /// <returns></returns>
    bool RandomJump()
    {
        return Parabolic.RandomJump(monster, room, minDist, maxDist);


    }

    public override void OnCollisionStay(Collision coll)
    {
        base.OnCollisionStay(coll);

        // Requiring a falling velocity keeps the contact at takeoff, while still moving up, from
        // triggering a new decision. Any contact normal with a positive up component counts as
        // ground.
        bool velocityForAjump = monster.rb.velocity.y < 0;
        bool isGround = Vector3.Dot(coll.contacts[0].normal, Vector3.up) > 0;
        if (isGround && velocityForAjump)
        {
            isOnGround = true;   
            SetState(null, JumpDecision);
        }
    }


    public override void OnCollisionExit(Collision coll)
    {
        isOnGround = false;
    }

    public override string ToString()
    {

        if (brain != null)
        {
            // Shows the current brain's method name.
            return brain.Method.ToString();
        }
        return base.ToString();
    }

    public bool IsOnGround
    {
        get
        {
            return isOnGround;
        }
    }
}
