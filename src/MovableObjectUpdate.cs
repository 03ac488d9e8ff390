/*
 * While activate is true, moves the local position toward newPosition each frame by a lerp
 * fraction of deltaTime times speedTimer. It stops once the local y reaches the target y, so only
 * upward moves finish.
 */
using UnityEngine;

public class MovableObjectUpdate : MonoBehaviour
{
	public bool activate;
	public Vector3 newPosition;
	public float speedTimer = 1f;

	void Update()
	{
		if(activate)
		{
			if(transform.localPosition.y < newPosition.y)
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, newPosition, Time.deltaTime * speedTimer);
			}
		}
	}    
}
