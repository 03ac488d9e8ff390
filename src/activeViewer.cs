/*
 * Drives the door-viewer camera: each frame while linked, it sits at the door offset by the
 * player-to-target vector, rotated by the door's rotation times the main camera's.
 */
using UnityEngine;

public class activeViewer : MonoBehaviour {

	Transform main;
	Obtavik.Door target;
	Transform player;

	// Use this for initialization
	void Start () 
    {
		main = Camera.main.transform;
		player = Obtavik.GameManager.gm.GetPlayer().transform ;
	}

	public void Link(Obtavik.Door d)
	{
		target = d;
	}

	public void Stop()
	{
		target = null;
	}

	void Update()
	{
		if(target != null)
		{
			transform.position = target.transform.position + (target.target.transform.position - player.transform.position);
			transform.rotation = target.transform.rotation*main.transform.rotation;
		}
	}
}
