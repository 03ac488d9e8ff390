/*
 * Steers a monster's rigidbody by adding up forces in the steering vector during each physics
 * step. Seek, Flee, Arrival, Pursuit, Evade and Wander add desired-velocity forces and call
 * ActivateSteering, which turns the component on. In FixedUpdate, CheckActive uses up that
 * request. If no behaviour asked for steering since the last step, the component disables itself,
 * so behaviours must be called every step to keep it running. An active step adds wall, obstacle
 * and separation pushes, then checks the ground. Move clamps the sum, turns it into velocity and
 * clears it. Rotation follows the new velocity.
 */
using UnityEngine;

public class Steering : MonoBehaviour
{
	private const int MAX_SEE_AHEAD = 3; // distance max de visée

    protected Rigidbody mRb;
	protected Transform mTr;
    protected Monster monster;

    /// <summary>
    /// Plane that desired velocities are projected onto; GroundGravityCheck sets it from the ground
    /// surface normal.
    /// </summary>
    [HideInInspector] public Vector3 OnPlanNormal;

	protected float maxSpeed;
	public float slowingRadius = 3f;
	public float maxForce;
	public float maxForceFactor;

	/// <summary>
	/// Sum of all forces for the current step; Move uses it and resets it to zero.
	/// </summary>
	protected Vector3 steering;
	private static LayerMask mask;
    private static LayerMask avoidanceMask;
	protected Vector3 steeringGizmo;
	private Ray avoidRayDebug;
    private float wanderAngle;
	private float rayDistance;
	private bool activeSteering;

    public virtual void Awake()
    {
		mRb = GetComponent<Rigidbody> ();
		avoidanceMask = LayerMask.GetMask ("Monster", "Props");
	    mTr = transform;
        monster = GetComponent<Monster>();
        // The component starts disabled until a behaviour calls ActivateSteering.
        enabled = false;
        mRb.useGravity = false;
	}

    public virtual void Start()
    {
        
    }
	public virtual void OnDisable(){
        // Gravity is handed back to the rigidbody only if the object is still active, not when it
        // is disabled by deactivation.
        if (gameObject.activeInHierarchy == true)
        {
            mRb.useGravity = true;
        }
	}

	public void Seek (Vector3 target)
	{
		Vector3 desiredVelocity = getDvOnPlan (target, OnPlanNormal);
		Vector3 desiredSteering = desiredVelocity - mRb.velocity;
		// Scales the velocity gap by maxForce / (2 * maxSpeed): with maxSpeed 4 and maxForceFactor
		// 2, maxForce is 8 and the factor is 1.
		desiredSteering *= maxForce / (maxSpeed * 2f);
		steering += desiredSteering;
		ActivateSteering();
	}
	public void Flee (Vector3 target)
	{
		Vector3 desiredVelocity = -getDvOnPlan (target, OnPlanNormal);
		Vector3 desiredSteering = desiredVelocity - mRb.velocity;
		desiredSteering *= maxForce / (maxSpeed * 2f);
		steering += desiredSteering;
		ActivateSteering();
	}
	public void Arrival (Vector3 target)
	{
		Vector3 desiredVelocity = getDvOnPlan (target, OnPlanNormal);

		// Distance is measured on the movement plane, so height differences do not delay slowing.
		float distance = MonsterPhysics.getPlanDirection (target - mTr.position, OnPlanNormal).magnitude;
		// Inside slowingRadius the speed scales linearly: with radius 3 and distance 1.5, desired
		// velocity is halved.
		if (distance < slowingRadius)
			desiredVelocity *= distance / slowingRadius;
        else
        {

        }
		Vector3 desiredSteering = desiredVelocity - mRb.velocity;
		desiredSteering *= maxForce / (maxSpeed * 2f);
		steering += desiredSteering;
		ActivateSteering();
	}
	public void Pursuit (Vector3 target, Vector3 targetVelocity)
	{
		int tooFarInSecFactor = 1;
        // Aims at where the target will be one second ahead at its current velocity.
        Vector3 targetPosition = target + targetVelocity * tooFarInSecFactor;
		Seek(targetPosition);
		ActivateSteering();
	}
	public void Evade (Vector3 target, Vector3 targetVelocity)
	{
		int tooFarInSecFactor = 1;
        Vector3 targetPosition = target + targetVelocity * tooFarInSecFactor;
        Flee(targetPosition);
		ActivateSteering();
	}
	public void Wander()
	{

		float wanderChangeAngle = 30f;
		float wanderCircleRadius = 1f;
		float wanderCircleDistanceFactor = 2f;

		// The circle centre sits 2 units ahead along the velocity direction; at zero velocity it
		// is the monster's own position.
		Vector3 wanderCircleCenter = monster.transform.position + (monster.rb.velocity.normalized * wanderCircleDistanceFactor);
		// wanderAngle persists between calls and drifts by up to 30 degrees each time, so the
		// heading changes smoothly.
		wanderAngle += Random.Range (-wanderChangeAngle, wanderChangeAngle);

		Vector3 deplacementCircle = new Vector3 (
            Mathf.Cos (wanderAngle * Mathf.Deg2Rad),
            0,
            Mathf.Sin (wanderAngle * Mathf.Deg2Rad)
            )*
            wanderCircleRadius;

		Vector3 target = wanderCircleCenter + deplacementCircle;
		Seek (target);
	}

	public void Separation()
	{

		float radiusDivisionFactor = 2f;
        int layerMaskSeparation = LayerMask.GetMask("Monster");
        Collider[] colliders;

        Vector3 force = Vector3.zero;


        // The search radius is twice the size of the monster's extents vector.
        float radius = monster.extents.magnitude * 2;

        colliders = Physics.OverlapSphere(transform.position, radius, layerMaskSeparation);
        if (colliders != null)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                // The monster's own collider is also on the Monster layer, so it is excluded here.
                if (colliders[i].transform != monster.transform)
                {
                    Vector3 vecteurToSepareted = monster.transform.position - colliders[i].transform.position;
                    // Each neighbour pushes with length radius / distance, so closer ones weigh
                    // more: with radius 2, a neighbour 0.5 away contributes 4.
                    vecteurToSepareted = vecteurToSepareted.normalized * radius / vecteurToSepareted.magnitude;
                    force += vecteurToSepareted;
                }
            }
            // The sum keeps only its direction at half maxForce; with no neighbours it stays zero.
            force = force.normalized * maxForce / radiusDivisionFactor;
            steering += force;
        }

    }


    public void CollisionAvoidance ()
	{
        RaycastHit hit;
        Vector3 force = Vector3.zero;

        Vector3 dr = MonsterPhysics.getPlanDirection(mRb.velocity.normalized, OnPlanNormal);
		// The look-ahead grows with speed: at half of maxSpeed the cast reaches 1.5 units, and
		// when stationary it reaches nothing.
		rayDistance = MAX_SEE_AHEAD * mRb.velocity.magnitude / maxSpeed;
		avoidRayDebug = new Ray (monster.center.position, dr * rayDistance);

		if (Physics.SphereCast (monster.center.position, 0.5f, dr, out hit, rayDistance, avoidanceMask,QueryTriggerInteraction.Ignore )) 
		{
           
			// Walkable surfaces are ignored: the current plane, anything tilted less than 60
			// degrees from up, and the player.
			if (OnPlanNormal == hit.normal)
            {
                return;
            }
			if (Vector3.Angle (Vector3.up, hit.normal) < 60f)
            {
                return;
            }
            if(hit.transform.CompareTag("Player")){
                return;
            }
            Vector3 distance = hit.transform.position - monster.transform.position;


            Vector3 desiredDir = getDvOnPlan(monster.playerTr.position, OnPlanNormal);


            // The push runs at right angles to the horizontal offset toward the obstacle, turned
            // one way or the other depending on which side of the monster the obstacle lies.
            if (Vector3.Dot (monster.transform.right, distance) > 0)
            {

                force.x = -distance.z;
                force.z = distance.x;
                force = force.normalized * maxForce;
            }
            else
            {
                force.x = distance.z;
                force.z = -distance.x;
                force = force.normalized * maxForce;


            }
            Debug.DrawLine(monster.center.position, monster.center.position + force, Color.red ,0.01f);
        }
        steering += force;




    }

    /// <summary>
    /// Estimates the obstacle's size along the direction from its collider shape. The result is
    /// that size minus how well the direction matches the way to the player, times maxForce.
    /// Unhandled shapes and Z-axis capsules count as size 0.
    /// </summary>
    public virtual float ComputeAvoidanceMagnitude(Vector3 direction, RaycastHit hit)
    {
        Vector3 dirToTarget = getDvOnPlan(monster.playerTr.position, OnPlanNormal);
        float dotBtwDirVel = Vector3.Dot (dirToTarget, direction.normalized);
        float myLongueur = 0;
        if (hit.collider is SphereCollider)
        {
            SphereCollider sphereColl = hit.collider as SphereCollider;
            myLongueur = sphereColl.radius;
            


        }else if(hit.collider is CapsuleCollider)
        {
            CapsuleCollider capsuleColl = hit.collider as CapsuleCollider;

            if (capsuleColl.direction == 0)
            {

                float angle = Vector3.Angle(Vector3.right, direction);

                Vector3 normeLocale = Vector3.zero;
                // For an X-axis capsule, the size blends height and radius according to the angle
                // between the direction and the X axis.
                normeLocale.x = Mathf.Cos(angle*Mathf.Deg2Rad)*capsuleColl.height;
                normeLocale.z = Mathf.Sin(angle*Mathf.Deg2Rad)*capsuleColl.height*(capsuleColl.radius/capsuleColl.height);
                myLongueur = normeLocale.magnitude;
            }
            if (capsuleColl.direction == 1)
            {
                myLongueur = capsuleColl.radius;

            }
            if (capsuleColl.direction == 2)
            {


            }
        }else
        {
             Debug.Log("Prévenir Bastien : Type de Collider Non Prevu");
        }

        float forceDistance = myLongueur - dotBtwDirVel;




        return forceDistance * maxForce;
    }

	public virtual void StayWithinWalls()
	{
        Vector3 wallMargin = new Vector3(2f, 0, 2f);

        // Room bounds are shrunk by 2 units on x and z, and the bounds centre is shifted by the
        // room's position.
        Vector3 extent = monster.room.roomBounds.extents - wallMargin;
        Vector3 center = monster.room.roomBounds.center + monster.room.gameObject.transform.position;


		Vector3 force = Vector3.zero;

		// Only one axis is corrected per step, checking x before z, and the push is always a full
		// maxForce.
		if (monster.transform.position.x < center.x - extent.x) // gauche
		{
			force = new Vector3 (maxForce, 0, 0);
		}
		else if (monster.transform.position.x > center.x + extent.x) // droite
		{
			force = new Vector3 (-maxForce, 0, 0);
		}
        else if (monster.transform.position.z < center.z - extent.z) // bas
        {
            force = new Vector3(0, 0, maxForce);
        }
        else if (monster.transform.position.z > center.z + extent.z) // haut
        {
            force = new Vector3(0, 0, -maxForce);
        }
        steering += force;
	}

	public virtual void OnTriggerStay (Collider coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer ("Props")) {
			// Props the monster overlaps push it straight away horizontally at full maxForce.
			Vector3 direction = monster.transform.position - coll.transform.position;
			direction.y = 0;
			direction = direction.normalized * maxForce;
			steering += direction;
			Debug.DrawLine (monster.center.position, monster.center.position + direction, Color.magenta, 0.01f);
		}
	}

	public virtual void FixedUpdate ()
	{
		if (!CheckActive ())
			return;

		UpdateStats ();

		// Ordre des méthodes important !
		StayWithinWalls ();
		CollisionAvoidance ();
		Separation ();
        // GroundGravityCheck must come before Move, because Move chooses its path based on
        // useGravity. All forces must be added before Move clears the steering.
        GroundGravityCheck();
        Move ();

        UpdateRotation ();

	}

	public virtual void UpdateRotation ()
	{
		if (mRb.velocity != Vector3.zero) {
            mTr.transform.forward = new Vector3(mRb.velocity.normalized.x, 0, mRb.velocity.normalized.z);
		}
	}

	public virtual void UpdateStats ()
	{
		// Read every step, so changes to the speed stat take effect at once.
		maxSpeed = monster.CurrentStat.MoveSpeed.Value;
		maxForce = monster.CurrentStat.MoveSpeed.Value * maxForceFactor;
	}

	public virtual void Move ()
	{
		// A NaN would corrupt the velocity. For example, a MoveSpeed of 0 gives a Seek factor of
		// 0/0. The step's steering is then dropped.
		if (float.IsNaN(steering.x) || float.IsNaN(steering.y) || float.IsNaN(steering.z))
		{
			steering = Vector3.zero;
			return;
		}


        // While falling, the vertical velocity is kept and only horizontal speed is capped at
        // maxSpeed.
        if (monster.rb.useGravity)
        {
            float save = 0;
            save = mRb.velocity.y;
            steering = Vector3.ClampMagnitude(steering, maxForce);

            Vector3 tmpVelocity = new Vector3(mRb.velocity.x, 0, mRb.velocity.z);
            tmpVelocity += steering * Time.fixedDeltaTime;

            tmpVelocity = Vector3.ClampMagnitude(tmpVelocity, maxSpeed);
            mRb.velocity= new Vector3(tmpVelocity.x, save + tmpVelocity.y, tmpVelocity.z);


        }
        else
        {
            steering = Vector3.ClampMagnitude(steering, maxForce);
            Vector3 tmpVelocity = mRb.velocity;
            tmpVelocity += steering * Time.fixedDeltaTime;
            tmpVelocity = Vector3.ClampMagnitude(tmpVelocity, maxSpeed);
            mRb.velocity = tmpVelocity;
        }

		// The step's force is kept for gizmo drawing before being cleared.
		steeringGizmo = steering;
		steering = Vector3.zero;
	}

    protected virtual void GroundGravityCheck()
    {

        RaycastHit hit;

        // Grounded when a thin sphere cast finds a surface within extents.y below the centre.
        // Gravity then turns off and the plane follows that surface.
        if(Physics.SphereCast(monster.center.position, 0.1f, -monster.transform.up, out hit, monster.extents.y))
        {
            monster.rb.useGravity = false;
            OnPlanNormal = hit.normal;
        }
        else
        {
            monster.rb.useGravity = true;
        }
    }

    public virtual Vector3 getDvOnPlan(Vector3 target, Vector3 planNormal)
    {
        // The target is lowered by one unit before the offset is taken.
        target.y -= 1;
        Vector3 desiredVelocity = target - mTr.position;
        desiredVelocity = Vector3.ClampMagnitude(desiredVelocity, maxSpeed);

        // Two cross products remove the part along the normal. The result is rescaled to exactly
        // maxSpeed, or zero if the offset is parallel to the normal.
        Vector3 vectPerpendicular = Vector3.Cross(desiredVelocity, planNormal);

        return Vector3.Cross(planNormal, vectPerpendicular).normalized * maxSpeed;
    }

    public virtual void OnAddForce(Vector3 force, ForceMode forceMode)
    {
        // The state value is the force divided by 5, so a force of 25 gives 5.
        monster.SetAddForceState(force.magnitude/5f);
    }

    public void ActivateSteering()
    {
        activeSteering = true;
        if (!isActiveAndEnabled)
            enabled = true;
    }

    public bool CheckActive()
    {
        // Uses up the request flag, so each step needs a fresh ActivateSteering call or the
        // component switches off.
        if (!activeSteering)
        {
            enabled = false;
            return false;
        }

        activeSteering = false;
        return true;
    }
}
