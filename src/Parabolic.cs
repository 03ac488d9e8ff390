using UnityEngine;

internal class Parabolic
{


	#region

	/// <summary>
	/// Launch velocity that lands a projectile on target at the given elevation angle under
	/// Physics.gravity. The result is NaN when the square-root argument goes negative, so callers
	/// test the y component with float.IsNaN.
	/// </summary>
	public static Vector3 BallisticVel(Vector3 target, Vector3 startPos,float angle)
    {
        Vector3 dir = target - startPos;  // get target direction
        float h = dir.y;  // get height difference
        dir.y = 0;  // retain only the horizontal direction
        float dist = dir.magnitude;  // get horizontal distance
        float a = angle * Mathf.Deg2Rad;  // convert angle to radians
        dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
        // Shifts the effective range by the height difference over tan(angle), so a target above
        // the start needs more speed. At 45 degrees with dist 10 and h 2, the range becomes 12.
        dist += h / Mathf.Tan(a);  // correct for small height differences

        // calculate the velocity magnitude
        float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
        return vel * dir.normalized;
	}
    

    /// <summary>
    /// Picks a random reachable floor point and writes the launch velocity straight into the
    /// rigidbody. Returns false when no target is found within the attempt limit.
    /// </summary>
    public static bool RandomJump(Monster  monster,Obtavik.RoomManager room,float minDist,float maxDist,float angleVariation= 180f)
    {
        Vector3? target = ChooseValidTarget2(room, monster.transform, minDist, maxDist, angleVariation);

        if (target.HasValue)
        {
            float realAngle = FindAngle(monster,room,target.Value);
            Vector3 velToThat = BallisticVel(target.Value, monster.transform.position, realAngle);

            monster.rb.velocity = velToThat;
        return true;
        }
     return false;
    }

    private static float FindAngle(Monster monster, Obtavik.RoomManager room,Vector3 target)
    {
        Vector3 targetDir = target - monster.transform.position;
        Vector3 horDir;
        float angle;
        // Angle between horizontal target vel and target dir
        int lowerLimit = 25;
        int upperLimit = 85;


        horDir = targetDir;
        horDir.y = 0;

        // The elevation is the angle to the target plus 25 degrees, clamped to 25..85. A target 20
        // degrees above the horizon gives 45.
        angle = Vector3.Angle(horDir, targetDir)+25;
        if (angle < 0) angle *= -1;
        angle = angle < lowerLimit ? lowerLimit : angle;
        angle = angle > upperLimit ? upperLimit : angle;
        return angle;
    }



    /// <summary>
    /// Samples a random direction off the current horizontal velocity and casts down from maxY to
    /// find a floor point. It gives up and returns null after about 22 attempts.
    /// </summary>
    private static Vector3? ChooseValidTarget2(Obtavik.RoomManager room,Transform transform, float minDist, float maxDist,float angleVariation = 180f)
    {
        Bounds roomBounds = room.roomBounds;
        roomBounds.center += room.transform.position;

        int maxY = (int) roomBounds.max.y;
        bool validTarget = false;

        RaycastHit hitInfo = new RaycastHit();
        int attempts = 0;

        while (!validTarget)
        {
            float randomDist = Random.Range(minDist, maxDist);
            float angle = Random.Range(-angleVariation, angleVariation);
            Vector3 newTargetDir = transform.gameObject.GetComponent<Rigidbody>().velocity.normalized;


            // A zero velocity, or one that is purely vertical after y is removed, falls back to a
            // diagonal so the rotation still has a direction to work on; it is then made unit length.
            if (newTargetDir.magnitude == 0) newTargetDir = Vector3.one;
            newTargetDir.y = 0;

            if (newTargetDir.magnitude == 0) newTargetDir = new Vector3(1, 0, 1);

            newTargetDir = Quaternion.AngleAxis(angle, Vector3.up) * newTargetDir.normalized * randomDist;

            Vector3 newTarget = transform.position + newTargetDir;
            // The sample is flattened to y 0 before the bounds test, so the room bounds have to
            // contain height 0.
            newTarget.y = 0;

            if (roomBounds.Contains(newTarget))
            {
                if (Physics.Raycast(newTarget + Vector3.up * maxY, Vector3.down, out hitInfo))
                {
                    //valide uniquement si sous le plafond
                    Vector3 horVecToTarget = (hitInfo.point - transform.position);
                    float y = horVecToTarget.y;
                    horVecToTarget.y = 0;
                    // A hit only counts when the horizontal distance is at least the height
                    // difference, so the line to it is no steeper than 45 degrees.
                    validTarget = (horVecToTarget.magnitude >= Mathf.Abs(y));
                }
            }
            if (attempts++ > 20)
            {
                return null;
            }

        }

        return hitInfo.point;
    }

    


    #endregion

}
