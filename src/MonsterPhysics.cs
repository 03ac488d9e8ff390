/*
 * Holds static helpers for monster AI: a damped bounce, raycast and view-angle visibility tests, a
 * random yaw, and projecting a direction onto a plane. The layer masks are built once in the
 * static constructor.
 */
using UnityEngine;

internal class MonsterPhysics
{
	//gestion des raycast
	static int seePlayerMask;
	static int playerSeeMonsterMask;
	static MonsterPhysics()
	{
		seePlayerMask = LayerMask.GetMask("Weakness");
		playerSeeMonsterMask = LayerMask.GetMask("Weakness", "Bullet", "Weapon");
		// Inverting the masks makes the raycasts that use them ignore those layers and hit every
		// other layer.
		seePlayerMask = ~seePlayerMask;
		playerSeeMonsterMask = ~playerSeeMonsterMask;
	}
	public static Vector3 bounce(Vector3 vel, Vector3 impact, Vector3 normal, float damping = 0.9f)
	{

		//intiial vector
		float velMag = vel.magnitude;
		vel.Normalize();
		//computation of points
		Vector3 source = impact - vel.normalized;
		// The incoming direction is measured from one unit behind the impact point to a point
		// pushed out along the normal by twice the absolute dot product, which reflects the
		// direction. For example, vel (0,-10,0) on normal (0,1,0) gives source impact+up and
		// target impact+2up, so the result is (0,9,0) with damping 0.9.
		Vector3 target = impact + Mathf.Abs(Vector3.Dot(vel, normal)) * normal * 2;
		Vector3 dirToChangeVel = (target - source).normalized;
		dirToChangeVel = dirToChangeVel * velMag * damping;
		return dirToChangeVel;
	}




	public static bool seePlayer(Vector3 target, float angleView, Transform origin)
	{
		Vector3 dirToTarget = target - origin.position;


		RaycastHit hit;
		bool see = true;
		bool fieldOfView = true;
		if (Physics.Raycast(origin.position, dirToTarget, out hit))
		{
			if (hit.collider.CompareTag("Player"))
			{
				see = false;
			}
		}

		// Returns true only when the ray's first hit is tagged Player and the target lies within
		// angleView of origin.forward. The ray has no mask or length limit.
		fieldOfView = Vector3.Angle(dirToTarget, origin.forward) < angleView;


		return (!see && fieldOfView);
	}

	public static bool PlayerSeeTarget(Vector3 target, float angleView, Transform player,GameObject mySefl) {

		// The ray starts 1 unit above the player and reaches 100 units, skipping the masked
		// layers. The view angle is measured against the main camera's forward, not the player's.
		var rayOrigin = player.position + Vector3.up * 1f;
		Vector3 dirToTarget = target- rayOrigin;


		RaycastHit hit;
		bool see = true;
		bool fieldOfView = true;
		if (Physics.Raycast(rayOrigin, dirToTarget, out hit,100,playerSeeMonsterMask))
		{
			if (hit.transform.gameObject == mySefl)
			{
				see = false;
			}
		}

		fieldOfView = Vector3.Angle(dirToTarget, Camera.main.transform.forward) < angleView;


		return (!see && fieldOfView);


	}

	public static bool isOnFieldOfView(Vector3 target, float angleView, Transform origin)
	{
		Vector3 dirToTarget = target - origin.position;
		float angle = Vector3.Angle(dirToTarget, origin.forward);

		return angle < angleView;
	}

	//sans distance
	public static bool HasALineOfSight(Vector3 target, Transform origin)
	{
		RaycastHit hit;
		Vector3 dirToTarget = (target - origin.position).normalized;

		// Returns true when the first collider within 100 units, outside the masked layer, is
		// tagged Player. It also draws a 10-unit blue debug line for 0.12 seconds.
		if (Physics.Raycast(origin.position, dirToTarget, out hit,100f,seePlayerMask))
		{
			Debug.DrawLine(origin.position, origin.position + dirToTarget * 10, Color.blue, 0.12f);
			if (hit.collider.CompareTag("Player"))
			{
				return true;
			}
		}

		return false;
	}

	public static Vector3 RandVecRotAxis(Vector3 vector, Vector3 axis, float angleError)
	{
		// The random angle is drawn from -angleError to angleError and applied around world up.
		float randomAngle = Random.Range(-angleError, angleError);
		return Quaternion.AngleAxis(randomAngle, Vector3.up) * vector;
	}

	public static Vector3 getPlanDirection(Vector3 DesireDirection, Vector3 normal)
	{
		// The double cross product keeps the part of DesireDirection perpendicular to normal,
		// without normalizing it. For example, (1,1,0) with normal up gives (1,0,0), and a
		// direction parallel to the normal gives zero.
		Vector3 horizontalDirection = Vector3.Cross(DesireDirection, normal);
		Vector3 planeDirection = Vector3.Cross(normal, horizontalDirection);
		return planeDirection;
	}
}
