/*
 * Turns toward the player inside a cone around the facing the turret had when it was last reset.
 * ReturnBaseRotation turns back to that facing until the player is within angleOfview degrees of
 * it. LookForPlayer then tracks the player and starts a Shoot attack once aimed within 5 degrees.
 * ShootPlayer keeps tracking until the player leaves the cone. All turning is horizontal and
 * limited to turnSpeed degrees per second.
 */
using UnityEngine;

public class Turret : Monster
{
    [SerializeField]
    float angleOfview;                  //!< Set the max angle of view
    [SerializeField]
    float turnSpeed;                    //!< Speed of the turning
    
    protected Transform head;           //!< Head reference
    protected Vector3 baseDirection;    //!< Redirection to reset

    public float AngleOfview
    {
        get { return angleOfview; }
        set { angleOfview = value; }
    }

    public float TurnSpeed
    {
        get { return turnSpeed; }
        set { turnSpeed = value; }
    }

    /// <summary>
    /// Disable to wander pattern
    /// </summary>
    /// <param name="warnedByFriends"></param>
    public override void SpotPlayer(bool warnedByFriends)
    {
        base.SpotPlayer(warnedByFriends);
        Obtavik.GameManager.gm.PlaySoundOnTarget("TurretTaunt", gameObject);
    }

    /// <summary>
    /// Set the head
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // The turret turns its whole transform, so head and transform positions are the same in
        // the angle checks.
        head = transform;
        baseDirection = head.forward;
    }
    
    /// <summary>
    /// Clear state
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        baseDirection = head.forward;
        // This is set after base.Reset, which clears the brain. baseDirection is taken from the
        // current facing, so a turret reset while turned keeps that new rest direction.
        SetBrainState(ReturnBaseRotation);
    }

    /// <summary>
    /// Change state by shooting the player
    /// </summary>
    void ShootPlayer()
    {
        Vector3 vecToPlayer = playerTr.position - head.position; vecToPlayer.y = 0.0f;

        HeadRotateTowardTarget(playerTr.position);

        if (Vector3.Angle(vecToPlayer.normalized, baseDirection) > angleOfview)
        {
            SetAttackState(null);
            SetBrainState(ReturnBaseRotation);
        }
    }

    /// <summary>
    /// Change state by return to base position
    /// </summary>
    void ReturnBaseRotation()
    {
        Vector3 vecToPlayer = playerTr.position - transform.position; vecToPlayer.y = 0.0f;
        HeadTowardDirection(baseDirection);

        if (Vector3.Angle(vecToPlayer.normalized, baseDirection) < angleOfview)
        {
            SetBrainState(LookForPlayer);
        }
    }

    /// <summary>
    /// Change state by shooting the player
    /// </summary>
    void LookForPlayer()
    {
        Vector3 vecToPlayer = playerTr.position - transform.position; vecToPlayer.y = 0.0f;
        HeadRotateTowardTarget(playerTr.position);

        float angle = Vector3.Angle(vecToPlayer.normalized, head.forward);
        // Shooting waits until the head faces within 5 degrees of the player horizontally. The
        // cone test below still runs afterwards in the same call.
        if (angle < 5.0f)
        {
            SetAttackState(new Shoot(this, true, false));
            SetBrainState(ShootPlayer);
        }

        angle = Vector3.Angle(vecToPlayer.normalized, baseDirection);
        if (angle > angleOfview)
            SetBrainState(ReturnBaseRotation);
    }

    void HeadRotateTowardTarget(Vector3 target)
    {
        Vector3 vecToTarget = target - head.position; vecToTarget.y = 0.0f;
        HeadTowardDirection(vecToTarget);
    }

    void HeadTowardDirection(Vector3 direction)
    {
        Quaternion rot = Quaternion.LookRotation(direction.normalized, head.up);
        // For example, turnSpeed 90 with a 0.02 second frame turns the head at most 1.8 degrees,
        // and it never overshoots the target rotation.
        head.rotation = Quaternion.RotateTowards(head.rotation, rot, turnSpeed * Time.deltaTime);
    }
}
