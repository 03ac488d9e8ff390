/*
 * Flies the camera toward the room given through GiveRoom. Over 1.5 seconds it turns, with cubic
 * easing, from its rotation at the moment of the call toward a point one unit above the room, and
 * it moves forward at 150 units per second until it is within 10 units.
 */
using Obtavik;
using UnityEngine;

namespace Obtavik
{
public class CameraDemoMode : MonoBehaviour 
{

	RoomManager previousRoom;
	RoomManager targetRoom;
	RoomManager nextRoom;

	Quaternion startRot;
	Quaternion targetRot;
	float curTimer = 0;
	

	Vector3 targetPos;
	Vector3 targetLookAt = Vector3.zero;
	Vector3 startLookAt = Vector3.zero;

	float desiredTimer = 1.5f;

	public CameraDemoMode()
	{

	}

	public void GiveRoom(RoomManager r)
	{
		targetRoom = r;
		
		startLookAt = transform.forward;
		startRot = transform.rotation;
		targetPos = targetRoom.transform.position + Vector3.up;
		targetLookAt = targetPos - transform.position;
		targetRot = Quaternion.LookRotation(targetLookAt.normalized, Vector3.up);

		curTimer = desiredTimer;
	}

	// Update is called once per frame
	void Update () 
	{
		targetLookAt = targetPos - transform.position;
		targetRot = Quaternion.LookRotation(targetLookAt.normalized,Vector3.up);

		if(curTimer > 0)
		{
			curTimer -= Time.deltaTime;
			if(curTimer <= 0)
			{
				curTimer = 0;
			}
		}

		if(transform.forward != targetLookAt)
		{
			// The lerp factor is 1 minus the share of the timer that remains: with 0.75 of 1.5
			// seconds left it is 0.5, and it stays at 1 once the timer hits zero. Before any
			// GiveRoom call the timer is 0, so the camera faces targetPos, which is then the
			// origin.
			transform.rotation = Quaternion.Lerp(startRot, targetRot,  Ease.cubeInOut(1- curTimer/desiredTimer));
		}

		if(Vector3.Distance(transform.position, targetPos) >= 10f)
		{
			transform.position += transform.forward*150*Time.deltaTime;
		}

			
		
	}
}
}
