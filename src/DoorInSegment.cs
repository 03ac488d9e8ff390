/*
 * Works like DoorEvent but is never locked at random, and it tints every MeshRenderer under the
 * door itself rather than a "group_doors" child. Both trigger callbacks also call UpdateStatutDoor
 * after their own checks, on every call and for any collider. That way a lock or auto-open change
 * made while something is inside the trigger takes effect on the next stay or exit.
 */
using UnityEngine;
using Obtavik;

/*
 * Inherite de Porte.
 * La gestion des ouvertures/fermetures réagis differement pour correspondre à sa logique propre
**/
public class DoorInSegment : Door
{
    [SerializeField] private LinkEvent linkedToEvent;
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

    void Awake()
    {
        // The serialized locked and autoOpenWhenActive values are applied as they are, so a door
        // that starts unlocked with auto-open opens at load.
        UpdateStatutDoor();
        UpdateColorDoor();
    }

	#region Event & Trigger
	// When an Event is done or exist
	public void UpdateStatutDoor()
	{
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
		if(locked)
        {
            if(linkedToEvent == null)
            {
                foreach(MeshRenderer meshRedDoor in GetComponentsInChildren<MeshRenderer>())
                    meshRedDoor.material.SetColor("_EmissionColor", Color.red);
            }
            else
            {
                foreach(MeshRenderer meshOrangeDoor in GetComponentsInChildren<MeshRenderer>())
                    // RGB(255;128;0)
					meshOrangeDoor.material.SetColor("_EmissionColor", new Color(1f, 0.5f, 0f));
            }
        }
		else
		{
			foreach(MeshRenderer meshWhiteDoor in GetComponentsInChildren<MeshRenderer>())
				meshWhiteDoor.material.SetColor("_EmissionColor", Color.white);
		}
	}
	#endregion

	#region Trigger
	public void OnTriggerStay(Collider other)
	{
		if(!locked && !opened && other.tag == "Player")
		{
			// The opened flag is set before the sound and animation; the UpdateStatutDoor call
			// below then finds nothing to change.
			opened = true;
			GameManager.gm.PlaySoundOnTarget("door", gameObject);
			GetComponent<Animation>().Play("doors_open");

			UpdateColorDoor();
		}

		// If the door was locked while the player stood inside, this call closes it on the next
		// stay.
		UpdateStatutDoor();
	}


	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player" && opened && !autoOpenWhenActive)
		{
			opened = false;
			GetComponent<Animation>().Play("doors_close");
			GameManager.gm.PlaySoundOnTarget("door", gameObject);

			UpdateColorDoor();
		}
		
		// On exit this also closes a door that was locked while open.
		UpdateStatutDoor();
	}
    #endregion
}
