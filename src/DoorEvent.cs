/*
 * Runs a door that is either locked or open to the player. At Awake a door with no linked event
 * may be locked at random, and later a LinkEvent can change it through SetStatutDoor.
 * UpdateStatutDoor brings the opened flag in line with locked and autoOpenWhenActive, and plays
 * the sound and animation only when that flag changes. UpdateColorDoor tints the door's meshes to
 * show its state. The trigger callbacks open the door while the player stays inside it and close
 * it when the player leaves.
 */
using UnityEngine;
using Obtavik;

public class DoorEvent : Door
{
    [SerializeField] private LinkEvent linkedToEvent;

    [Tooltip("Si coché : \n" +
        "Le jeu choisit si, lors de la génération du niveau, cette porte est vérouillé ou non.")]
    public bool randomlyLocked;

    [Tooltip("Si coché : \n" +
        "La porte sera ouverte par défaut, permettant aux ennemis de passer et interdisant l'interaction automatique avec la porte pour le joueur. " +
        "(Fermeture quand on s'éloigne et Ouverture quand on s'en approche)\n" +
        "Peut être modifié par un Event.")]
    [SerializeField] private bool autoOpenWhenActive;

    public void LinkedToEvent(LinkEvent _linkedToEvent)
    {
        linkedToEvent = _linkedToEvent;
    }

    // Call by the LinkEvent
    public void SetStatutDoor(bool _locked, bool _autoOpen = false)
    {
        locked = _locked;
        autoOpenWhenActive = _autoOpen;
        UpdateStatutDoor();
        UpdateColorDoor();
    }

    /// <summary>
    /// The random lock only applies when no LinkEvent was assigned in the inspector; linked doors
    /// get their state from the event.
    /// </summary>
    void Awake()
    {
        if(linkedToEvent == null)
        {
            if(randomlyLocked)
            {
                // Random.Range with ints excludes the upper bound, so rnd is 0..99 and rnd < 50
                // holds for 50 of 100 values, a 50% chance.
                int rnd = Random.Range(0, 100);
                // This only ever sets locked to true, so a door already locked in the inspector
                // stays locked.
                if(rnd < 50) locked = true;
            }
        }
        UpdateStatutDoor();
        UpdateColorDoor();
    }

	#region Event & Trigger
	// When an Event is done or exist
	public void UpdateStatutDoor()
	{
        // Being locked wins: an open locked door is closed. An unlocked door without auto-open is
        // left alone here and opens through OnTriggerStay instead. This method does not recolor,
        // so callers follow it with UpdateColorDoor.
        if(locked)
        {
            if(opened)
            {
                opened = false;
                GameManager.gm.PlaySoundOnTarget("door", gameObject);
                GetComponent<Animation>().Play("doors_close");
            }
        }
		else if(!opened && autoOpenWhenActive)
		{
			opened = true;
			GameManager.gm.PlaySoundOnTarget("door", gameObject);
			GetComponent<Animation>().Play("doors_open");
		}
	}
    #endregion

	#region Color
	public void UpdateColorDoor()
	{
		// This needs a direct child named "group_doors"; only the MeshRenderers under it are
		// tinted.
		GameObject g = transform.Find("group_doors").gameObject;
		if(locked)
        {
            // Red marks a door locked with no event, orange a door whose lock an event can change,
            // and white an unlocked door.
            if(linkedToEvent == null)
            {
                foreach(MeshRenderer meshRedDoor in g.GetComponentsInChildren<MeshRenderer>())
                    meshRedDoor.material.SetColor("_EmissionColor", Color.red);
            }
            else
            {
                foreach(MeshRenderer meshOrangeDoor in g.GetComponentsInChildren<MeshRenderer>())
                    // RGB(255;128;0)
					meshOrangeDoor.material.SetColor("_EmissionColor", new Color(1f, 0.5f, 0f));
            }
        }
		else
		{
			foreach(MeshRenderer meshWhiteDoor in g.GetComponentsInChildren<MeshRenderer>())
				meshWhiteDoor.material.SetColor("_EmissionColor", Color.white);
		}
	}
	#endregion

	#region Trigger
	/// <summary>
	/// This runs on every physics step while the player is inside, and the !opened check makes the
	/// door open only once per stay.
	/// </summary>
	public void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player" && !locked && !opened)
		{
			GameManager.gm.PlaySoundOnTarget("door", gameObject);
			GetComponent<Animation>().Play("doors_open");
			opened = true;

			UpdateColorDoor();
		}
	}


	public void OnTriggerExit(Collider other)
	{
		// Doors with auto-open stay open after the player leaves.
		if(other.tag == "Player" && opened && !autoOpenWhenActive)
		{
			GetComponent<Animation>().Play("doors_close");
			GameManager.gm.PlaySoundOnTarget("door", gameObject);
			opened = false;

			UpdateColorDoor();
		}
	}
    #endregion
}
