/*
 * A LinkEvent launched when a collider tagged Player enters its trigger. In play mode, if not
 * forcedToExist, Awake destroys the whole GameObject with a 50% chance, so the event is gone for
 * that run. The Application.isPlaying check keeps edit mode, where ExecuteInEditMode also runs
 * Awake, from deleting scene objects.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TriggerEvent : LinkEvent
{
	private LinkEvent linkedEvent;

	#region Unit Method
	void Awake()
	{
		linkedEvent = GetComponent<LinkEvent>();

		// Fonctionnement dynamique des events
		if(!forcedToExist && Application.isPlaying)
		{
			int rnd = UnityEngine.Random.Range(0, 100);
			if(rnd < 50) Destroy(gameObject);
		}
	}


	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			LaunchEvent();
		}
	}
	#endregion

	public void LaunchEvent()
    {
		if(!linkedEvent.GetIfActivated)
		{
			linkedEvent.ActivateEvent();
			// Removes only this component after firing; the event flag keeps it from firing again.
			Destroy(this);
		}
    }

	private void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = new Color(0.5f, 0, 0, 0.3f);
		// Draws a translucent red box the size of the BoxCollider, lifted 0.5 up. It ignores the
		// collider's center offset.
		Gizmos.DrawCube(transform.position + Vector3.up * 0.5f, new Vector3(GetComponent<BoxCollider>().size.x, GetComponent<BoxCollider>().size.y, GetComponent<BoxCollider>().size.z) );
	}
}
