using UnityEngine;

public class doorTp : MonoBehaviour {

	Obtavik.Door door;
	// Use this for initialization
	void Start () {
		door = GetComponentInParent<Obtavik.Door>();
	}
	
	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// Any collision teleports the colliding object through the parent door.
	/// </summary>
	public void OnCollisionEnter(Collision collision )
	{
		door.tp(collision.gameObject.transform);
	}
}
