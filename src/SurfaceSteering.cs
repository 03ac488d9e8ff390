using UnityEngine;

/// <summary>
/// Steering of a crawler that walks on floors, walls and ceilings. The surface under its feet
/// gives OnPlanNormal: the body is held against it, moves in its plane and turns its back up
/// along it. A surface met ahead (a wall at the end of a floor, the floor at the foot of a wall)
/// becomes the new one; with nothing under it the crawler falls with gravity, back up.
/// </summary>
public class SurfaceSteering : Steering
{
	/// <summary>Speed at which the body is pressed onto its surface.</summary>
	public float stickSpeed = 1f;
	/// <summary>Degrees per second at which the body turns to lie on its surface.</summary>
	public float alignSpeed = 360f;

	private static int surfaceMask;
	// Set by RotateTowardPlayer: the facing was chosen this step and the velocity must not undo it.
	private bool facingSet;

	public override void Awake()
	{
		base.Awake();
		surfaceMask = ~LayerMask.GetMask("Monster", "Player", "Bullet", "Weapon", "Weakness", "Ignore Raycast");
		OnPlanNormal = Vector3.up;
	}

	public override void FixedUpdate()
	{
		if (!CheckActive())
			return;

		UpdateStats();

		// Walls are ground to a crawler, so it is not held inside them like the others.
		CollisionAvoidance();
		Separation();
		GroundGravityCheck();
		Move();

		UpdateRotation();
	}

	/// <summary>
	/// Looks ahead along the way it moves for a new surface, then under its feet for the one it
	/// stands on.
	/// </summary>
	protected override void GroundGravityCheck()
	{
		RaycastHit hit;
		float reach = Mathf.Max(monster.extents.y, 0.5f) + 0.3f;
		Vector3 origin = monster.center.position;

		Vector3 ahead = MonsterPhysics.getPlanDirection(mRb.velocity, OnPlanNormal);
		if (!monster.rb.useGravity && ahead.sqrMagnitude > 0.0001f
			&& Physics.Raycast(origin, ahead.normalized, out hit, Mathf.Max(monster.extents.z, 0.5f) + 0.3f, surfaceMask, QueryTriggerInteraction.Ignore)
			&& Vector3.Angle(hit.normal, OnPlanNormal) > 30f)
		{
			OnPlanNormal = hit.normal;
		}

		if (Physics.SphereCast(origin, 0.1f, -OnPlanNormal, out hit, reach, surfaceMask, QueryTriggerInteraction.Ignore))
		{
			monster.rb.useGravity = false;
			OnPlanNormal = hit.normal;
		}
		else
		{
			monster.rb.useGravity = true;
			OnPlanNormal = Vector3.up;
		}
	}

	/// <summary>
	/// On a surface the velocity stays in its plane, with a small push onto it so the body keeps
	/// its hold on walls and ceilings.
	/// </summary>
	public override void Move()
	{
		base.Move();
		if (!monster.rb.useGravity)
		{
			Vector3 inPlane = mRb.velocity - Vector3.Dot(mRb.velocity, OnPlanNormal) * OnPlanNormal;
			mRb.velocity = inPlane - OnPlanNormal * stickSpeed;
		}
	}

	/// <summary>Back along the surface normal, face along the way it moves.</summary>
	public override void UpdateRotation()
	{
		Vector3 forward = facingSet ? mTr.forward : mRb.velocity;
		facingSet = false;

		forward = forward - Vector3.Dot(forward, OnPlanNormal) * OnPlanNormal;
		if (forward.sqrMagnitude < 0.0001f)
			forward = mTr.forward - Vector3.Dot(mTr.forward, OnPlanNormal) * OnPlanNormal;
		if (forward.sqrMagnitude < 0.0001f)
			forward = Vector3.Cross(mTr.right, OnPlanNormal);
		if (forward.sqrMagnitude < 0.0001f)
			return;

		Quaternion target = Quaternion.LookRotation(forward.normalized, OnPlanNormal);
		mTr.rotation = Quaternion.RotateTowards(mTr.rotation, target, alignSpeed * Time.fixedDeltaTime);
	}

	/// <summary>
	/// Turns on its surface toward the player by at most angleSpeed degrees per second, braking
	/// meanwhile, and keeps its hold on the surface.
	/// </summary>
	public void RotateTowardPlayer(float angleSpeed)
	{
		Vector3 toPlayer = monster.playerTr.position - mTr.position;
		toPlayer = toPlayer - Vector3.Dot(toPlayer, OnPlanNormal) * OnPlanNormal;
		if (toPlayer.sqrMagnitude > 0.0001f)
		{
			Quaternion target = Quaternion.LookRotation(toPlayer.normalized, OnPlanNormal);
			mTr.rotation = Quaternion.RotateTowards(mTr.rotation, target, angleSpeed * Time.fixedDeltaTime);
			facingSet = true;
		}

		// Brakes to a stop, with the same weight as Seek.
		steering += -mRb.velocity * (maxForce / (maxSpeed * 2f));
		ActivateSteering();
	}
}
