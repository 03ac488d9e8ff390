/*
 * Lets the user spin the object about the world up axis by dragging it with the left mouse button,
 * after which the spin coasts to a stop. While dragging, it switches off any RotateOverTime on the
 * same object and switches it back on afterwards.
 */
using UnityEngine;

public class DragRotateSmooth : MonoBehaviour
{


	private bool isDragging;
	private float rotationSpeed = 10f;	// scale factor

	private float lerpSpeed = 1f;
	private Vector3 theSpeed = Vector3.zero;
	private Vector3 avgSpeed = Vector3.zero;


	void OnMouseDown ()
	{
		isDragging = true;
	}

	void Update ()
	{
		if (Input.GetMouseButton (0) && isDragging) {
			theSpeed = new Vector3 (-Input.GetAxis ("Mouse X"), 0f, 0f);
			// Smoothing the horizontal mouse delta gives a release speed that follows recent
			// motion rather than only the last frame.
			avgSpeed = Vector3.Lerp (avgSpeed, theSpeed, Time.deltaTime * 5);

			RotateOverTime rot = GetComponent<RotateOverTime> ();
			if (GetComponent<RotateOverTime> () != null && rot.enabled) {
				rot.enabled = false;
			}
		} else {
			if (isDragging == true) {
				// On the first frame after release, the smoothed drag speed becomes the coasting
				// speed, which then decays toward zero at lerpSpeed.
				theSpeed = avgSpeed;
				isDragging = false;
			}
			theSpeed = Vector3.Lerp (theSpeed, Vector3.zero, Time.deltaTime * lerpSpeed);

			RotateOverTime rot = GetComponent<RotateOverTime> ();
			if (GetComponent<RotateOverTime> () != null && !rot.enabled) {
				rot.enabled = true;
			}
		}


		transform.Rotate (Vector3.up * theSpeed.x * rotationSpeed, Space.World);
	}
}
