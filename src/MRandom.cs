/*
 * Rotates a direction about an axis by a random angle within plus or minus the given error, in
 * degrees.
 */
using System.Collections; 			// required for Coroutines
using System.Collections.Generic;   // required for List
using UnityEngine;

public class MRandom
{
    private Vector3 vectorRotation(float angleError, Vector3 direction, Vector3 axis)
    {
        angleError = Random.Range(-angleError, angleError);
        return Quaternion.AngleAxis(angleError, axis) * direction;
    }
}
