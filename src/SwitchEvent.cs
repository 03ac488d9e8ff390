/*
 * An interactable console that launches its LinkEvent. In Awake it finds the "Mesh" and
 * "Holo_Parent" children and, if not forcedToExist, locks itself with a 50% chance. It then either
 * locks every linked door or registers the event with them. A locked switch is shown red. While
 * the player is inside the trigger and looks toward the console, it is offered as the player's
 * interaction target. LaunchEvent fires the event once and removes this component.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SwitchEvent : LinkEvent
{
	[Header("Statut")]
	[Tooltip("Si [locked] est vrai, tout ce qui est Linké à ce switch se vera également [locked] pour le run courant.")]
	[SerializeField] private bool locked;

	private LinkEvent linkedEvent;
	private GameObject meshObject;
	private GameObject holo;

	#region Internal use
	private void InitSwitch()
	{
		if(locked)
		{
			// Turns off SmoothIllumin so the red emission set next stays in place.
			meshObject.GetComponent<SmoothIllumin>().enabled = false;
			meshObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.red);
		}
	}

	private void SetColorHolo(Color _colo)
	{
		ParticleSystem[] particules = holo.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in particules)
			p.startColor = _colo;
		
		// The first child gets the same color with alpha lowered by 0.7, so an alpha of 1 becomes
		// 0.3.
		holo.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = _colo - new Color(0f, 0f, 0f, 0.7f);
	}
	#endregion

	#region Unity Method
	void Awake()
	{
		linkedEvent = GetComponent<LinkEvent>();
		meshObject = transform.Find("Mesh").gameObject;
		holo = transform.Find("Holo_Parent").gameObject;

		// Fonctionnement dynamique des events
		if(!forcedToExist)
		{
			int rnd = UnityEngine.Random.Range(0, 100);
			if(rnd < 50) locked = true;
		}

		for(int i = 0; i < linkedEvent.Doors.Length; i ++)
		{
			if(linkedEvent.Doors[i].doorTarget != null)
			{
				if(locked)
				{
					linkedEvent.Doors[i].doorTarget.SetStatutDoor(true);
				}
				else
				{
					linkedEvent.Doors[i].doorTarget.LinkedToEvent(GetComponent<LinkEvent>());
					linkedEvent.Doors[i].doorTarget.UpdateColorDoor();
				}
			}
		}

		InitSwitch();
	}
	#endregion

	public void LaunchEvent()
    {
		if(!linkedEvent.GetIfActivated)
		{
			linkedEvent.ActivateEvent();
			// Destroy(this) removes only this component, at the end of the frame, and leaves the
			// GameObject.
			Destroy(this);
		}
    }

	void OnTriggerStay(Collider coli)
	{
		if(coli.tag == "Player" && !locked && !linkedEvent.GetIfActivated)
		{
			Player_Move pm = coli.GetComponent<Player_Move>();
			
			if(pm != null)
			{	
				// This vector points from the player to the console, so the angle is small when
				// the camera looks at the console.
				Vector3 vectorPupitreToPlayer = transform.position - pm.transform.position;
				float angleToShow = Vector3.Angle(vectorPupitreToPlayer, Camera.main.transform.forward);

				// The allowed angle shrinks with distance. With angle 30 and max distance 4, a
				// player 2 away gets 30*(2-0.5)=45 degrees, and one 4 away gets 30. Vector3.Angle
				// returns 0..180, so the upper bound decides.
				if(angleToShow < (pm.maxTakingAngle_Passif * (2 - (vectorPupitreToPlayer.magnitude/pm.maxTakingDist_Passif))) && angleToShow > -(pm.maxTakingAngle_Passif * (2 - (vectorPupitreToPlayer.magnitude/pm.maxTakingDist_Passif))))
				{
					// The enter notification is only posted when the player had no target nearby;
					// CanInteract is called on every stay.
					if(pm.InteractableObjectAround == null) NotificationCenter.Instance.PostNotification(this, "OnInteractionEnter", 0);
					pm.CanInteract(this);
				}
				else if(pm.InteractableObjectAround == this)
				{
					NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");
					pm.ExitInteract(this);
				}
			}
		}
	}

	void OnTriggerExit(Collider coli)
	{
		if(coli.tag == "Player")
		{
			Player_Move pm = coli.GetComponent<Player_Move>();
			// Only releases the player if this switch is the current target.
			if(pm != null && pm.InteractableObjectAround == this)
			{
				pm.ExitInteract(this);
			}
		}
	}
}
