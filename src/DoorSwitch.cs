/*
 * A switch that activates the LinkEvent on the same GameObject when any collider enters its
 * trigger. In Start it locks itself with a 50% chance. If locked, it forces every linked door
 * locked. If not, it registers the event on each door, whose locked state then turns it orange.
 */
using UnityEngine;

[RequireComponent(typeof(LinkEvent))]
public class DoorSwitch : MonoBehaviour
{
    [Header("Statut Switch")]
    [Tooltip("Si [locked] est vrai, tout ce qui est Linké à ce switch se vera également [locked] pour le run courant.")]
    [SerializeField] private bool locked;

    public LinkEvent linkedEvent;

    void Start()
    {
        linkedEvent = GetComponent<LinkEvent>();

        int rnd = Random.Range(0, 100);
        // A switch set to locked in the inspector stays locked; the roll can only add a lock.
        if(rnd < 50) locked = true;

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
    }

    /// <summary>
    /// There is no tag check, so any collider entering activates the event. The eventActivated
    /// check makes it fire once.
    /// </summary>
    void OnTriggerEnter()
    {
		if(!locked && !linkedEvent.eventActivated)
		{
			linkedEvent.ActivateEvent();
		}
    }

	void OnDrawGizmosSelected()
	{
		if(linkedEvent != null)
		{
			for(int i = 0; i < linkedEvent.Doors.Length; i ++)
				if(linkedEvent.Doors[i].doorTarget != null)
					Gizmos.DrawLine(transform.position, linkedEvent.Doors[i].doorTarget.transform.position);
		}
	}
}
