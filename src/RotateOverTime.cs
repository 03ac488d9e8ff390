/*
 * Spins the object continuously in its local space about each enabled axis at angle degrees per
 * second, scaled by frame time so the rate does not depend on frame rate.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{

	[SerializeField]
	private bool X = false;
	[SerializeField]
	private bool Y = false;
	[SerializeField]
	private bool Z = false;

	[SerializeField]
	private float angle = 60;

	// Update is called once per frame
	void Update ()
	{
		if (X)
			transform.Rotate (Vector3.right, angle * Time.deltaTime);
		if (Y)
			transform.Rotate (Vector3.up, angle * Time.deltaTime);
		if (Z)
			transform.Rotate (Vector3.forward, angle * Time.deltaTime);
	}


}
