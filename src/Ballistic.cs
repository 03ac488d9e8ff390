using UnityEngine;

public class Ballistic
{
	/*
	 * In this class,
	 * no distinction is made between points and vectors
	 *  p0 : initial position
		v : initial speed
		p1 : target position
		s1 : shell size
	 */

	public static Vector3? impactInterception(Vector3 p0, Vector3 v0, Vector3 p1, float s1) {
		// Solves |p0 + v0 t - p1| = s1 t for the time when a shot of speed s1 fired from p1 meets
		// a target moving from p0 at v0. When a is 0 the division yields infinity or NaN, and the
		// filter below rejects those.
		float a = v0.x * v0.x +
		v0.y * v0.y +
		v0.z * v0.z - s1 * s1;

		float b = 2f * (p0.x * v0.x + p0.y * v0.y + p0.z * v0.z - p1.x * v0.x - p1.y * v0.y - p1.z * v0.z);

		float c = p0.x * p0.x + p0.y * p0.y + p0.z * p0.z +
		p1.x * p1.x + p1.y * p1.y + p1.z * p1.z - 2f * p1.x * p0.x -
		2f * p1.y * p0.y - 2f * p1.z * p0.z;

		float t1 = (-b + Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
		float t2 = (-b - Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
		// Picks the earliest positive, finite root. A negative discriminant makes both roots NaN,
		// so the result is null.
		float? t = smallestWhichIsntNegativeOrNan(t1, t2);
		if (t.HasValue) {
			return p0 + v0 * t.Value;
		}
		return null;
	}


	//renvoi la direction secondaire
	public static Vector3? interceptionDir(Vector3 p0, Vector3 v0, Vector3 p1, float s1)
	{
		float a = v0.x * v0.x +
		v0.y * v0.y +
		v0.z * v0.z - s1 * s1;

		float b = 2f * (p0.x * v0.x + p0.y * v0.y + p0.z * v0.z - p1.x * v0.x - p1.y * v0.y - p1.z * v0.z);

		float c = p0.x * p0.x + p0.y * p0.y + p0.z * p0.z +
		p1.x * p1.x + p1.y * p1.y + p1.z * p1.z - 2f * p1.x * p0.x -
		2f * p1.y * p0.y - 2f * p1.z * p0.z;

		float t1 = (-b + Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
		float t2 = (-b - Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
		float? t = smallestWhichIsntNegativeOrNan(t1, t2);
		if (t.HasValue)
		{
			Vector3 p = p0 + v0 * t.Value;
			Vector3 diffPos = p - p1;
			// Dividing by t times s1 turns the offset into a unit firing direction from p1.
			return (p - p1) / (t.Value * s1);
		}
		return null;
	}

	static float? smallestWhichIsntNegativeOrNan(float t1, float t2) {

		if (!float.IsNaN(t1) && !float.IsInfinity(t1) && t1 > 0) {
			if (!float.IsNaN(t2) && !float.IsInfinity(t2) && t2 > 0) {
				return t1 < t2 ? t1 : t2;
			}
			return t1;
		}
		if (!float.IsNaN(t2) && !float.IsInfinity(t2) && t2 > 0) {
			return t2;
		}
		return null;
	}

	/// <summary>
	/// Fixed horizontal speed; solves for the gravity and vertical speed that make the arc peak at
	/// max_height and end at the target's height. Returns false when the horizontal distance is
	/// zero.
	/// </summary>
	public static bool solve_ballistic_arc_lateral(Vector3 proj_pos, float lateral_speed, Vector3 target_pos, float max_height, out Vector3 fire_velocity, out float gravity) {
		// Initialize output arguments:
		fire_velocity = Vector3.zero;
		gravity = float.NaN;

		//   proj_pos = position of the projectile
		//   target_pos = position of the target
		// lateral_speed = maximum lateral firing speed
		//   max_height = height above the high-point of the target's arc
		// fire_velocity = the firing velocity to use (OUT)
		//       gravity = the gravity to use (OUT)

		Vector3 diff = (target_pos - proj_pos);
		Vector3 diffXZ = new Vector3(diff.x, 0f, diff.z);
		float distXZ = diffXZ.magnitude;

		// Target and projectile are at exactly the same position:
		if (distXZ == 0f) {
			return false;
		}

		float time_to_target = distXZ / lateral_speed;

		// Lateral firing vector is the direction to the target:
		fire_velocity = diffXZ.normalized * lateral_speed;

		// Save variables for convenience:
		float p_y = proj_pos.y;
		float t_max = max_height;
		float y = target_pos.y;

		// Set-up a system of linear equations and solve for G:
		gravity = -4.0f * (p_y - 2.0f * t_max + y) / (time_to_target * time_to_target);

		// Solve for the Y velocity:
		fire_velocity.y = -(3.0f * p_y - 4.0f * t_max + y) / time_to_target;

		// Return result:
		return true;
	}
}
