/*
 * Describes a level event in the inspector: monsters to spawn, doors to set and objects to move.
 * ActivateEvent applies all of them and sets eventActivated, which subclasses and switches check
 * so the event fires once. ExecuteInEditMode and OnDrawGizmos draw colored lines from the event to
 * everything it affects, so the links can be seen in the editor. forcedToExist and playSFX are
 * protected so SwitchEvent and TriggerEvent can read them.
 */
using UnityEngine;
using Obtavik;

[ExecuteInEditMode]
public class LinkEvent : MonoBehaviour
{
	[System.Serializable]
	public struct LinkedDoor
	{
		public DoorEvent doorTarget;
		public bool locked;
		public bool autoOpen;
	}

	[System.Serializable]
	public struct MovableObject
	{
		public GameObject targetObject;
		public Vector3 newPosition;
		public bool instantly;
    	public float movableVelocity;
    	public Ease.EASE_TYPE easing;
	}

	[System.Serializable]
	public struct ObstructionToDestroy
	{
		public GameObject targetObject;
		public float timer;
	}

    /// <summary>
    /// Set by ActivateEvent and read through GetIfActivated by SwitchEvent and TriggerEvent before
    /// they launch the event.
    /// </summary>
    public bool eventActivated;

	[Header("Event Parameters")]
	[Space]
	public GameObject[] monsterSpawner;

	[Space]
	[SerializeField] private LinkedDoor[] door;

	[Space]
	[SerializeField] public MovableObject[] movableObjects;

	[Tooltip("True : Le joueur sera avertit qu'un evenement viens de se produire.")]
	[SerializeField] protected bool playSFX;

	[Header("Modules")]
	[Tooltip("True : L'évenement sera actif à chaque partie.\n" + "False : Autorise le jeu à décider si l'évenement sera actif ou inactif aléatoirement.")]
	[SerializeField] protected bool forcedToExist = true;

	#region SET-GET
	public LinkedDoor[] Doors
	{
		get{ return door; }
	}

	public bool SetActivated
	{
		set{ eventActivated = value; }
	}

	public bool GetIfActivated
	{
		get{ return eventActivated; }
	}
	#endregion

	#region Event
	/// <summary>
	/// Steps run in order: set the flag, play the feedback, spawn monsters, set the doors, move
	/// objects.
	/// </summary>
	public void ActivateEvent()
    {
        eventActivated = true;

        if(playSFX)
            GameManager.gm.PlayFeedback("EventUp");

		#region Spawn
		MonsterRoomManager manage = GameManager.gm.GetCurrentMonsterManager();
		for(int i = 0; i < monsterSpawner.Length; i ++)
		{
			if(monsterSpawner[i] != null)
			{
				// A spawner entry counts only if it has a Monster component on itself. The monster
				// is moved under the current monster manager, activated and then enabled.
				Monster m = monsterSpawner[i].GetComponent<Monster>();
				if(m != null)
				{
					m.transform.SetParent(manage.transform);
					m.Active();
					m.gameObject.SetActive(true);
				}
			}
		}
		#endregion

		#region Locked/Open Doors
		for(int i = 0; i < door.Length; i ++)
		{
			if(door[i].doorTarget != null)
			{
				door[i].doorTarget.SetStatutDoor(door[i].locked, door[i].autoOpen);
			}
		}
		#endregion
        
		#region moving Object
		for(int i = 0; i < movableObjects.Length; i ++)
		{
			if(movableObjects[i].targetObject != null)
			{
				if(!movableObjects[i].instantly)
				{
					// Tweens localPosition from where it is now to newPosition with a duration
					// argument of 3f, played once with the entry's easing.
					new AniUtil(
						movableObjects[i].targetObject.transform,
						"localPosition", 
						movableObjects[i].targetObject.transform.localPosition,
						movableObjects[i].newPosition, 
						3f, ANIM_MODE.ONCE, 
						movableObjects[i].easing);
				}
				else
				{
					movableObjects[i].targetObject.transform.localPosition = movableObjects[i].newPosition;
				}
			}
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// Blue lines and icons go to each door, two units above its "group_doors" child, with an extra
	/// icon one unit up for auto-open. Red lines go to spawners and yellow lines to moved objects.
	/// </summary>
	public void OnDrawGizmos()
	{
		// Event Icon
		Gizmos.DrawIcon(transform.position, "eventIcon", true);

		#region Footprint
		Gizmos.color = Color.blue;

		// Event/Doors link
		for(int i = 0; i < Doors.Length; i ++)
		{
			if(Doors[i].doorTarget != null)
			{
				Gizmos.DrawLine(transform.position, Doors[i].doorTarget.transform.Find("group_doors").transform.position + Vector3.up * 2);

				if(Doors[i].locked)
				{
					Gizmos.DrawIcon(Doors[i].doorTarget.transform.Find("group_doors").transform.position + Vector3.up * 2, "IconPortes/porte_fermerColor", true);
				}
				else
				{
					Gizmos.DrawIcon(Doors[i].doorTarget.transform.Find("group_doors").transform.position + Vector3.up * 2, "IconPortes/porteColor", true);
				}

				if(Doors[i].autoOpen)
				{
					Gizmos.DrawIcon(Doors[i].doorTarget.transform.Find("group_doors").transform.position + Vector3.up * 1, "IconPortes/porte_openColor", true);
				}
			}
		}

		// Event/Spawners link
		Gizmos.color = Color.red;
		for(int i = 0; i < monsterSpawner.Length; i ++)
		{
			if(monsterSpawner[i] != null)
			{
				Gizmos.DrawLine(transform.position, monsterSpawner[i].transform.position);
			}
		}

		// Event/Mobile Object link
		Gizmos.color = Color.yellow;
		for(int i = 0; i < movableObjects.Length; i ++)
		{
			if(movableObjects[i].targetObject != null)
			{
				Gizmos.DrawLine(transform.position, movableObjects[i].targetObject.transform.position);
			}
		}
		#endregion
	}
}
