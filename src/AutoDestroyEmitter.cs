using UnityEngine;

public class AutoDestroyEmitter : MonoBehaviour {

	ParticleSystem[] ps;

	public AutoDestroyEmitter()
	{

	}

	// Use this for initialization
	public void Start () {
		ps = GetComponentsInChildren<ParticleSystem> ();
	}
	
	// Update is called once per frame
	public void Update () {

		if (ps != null)
		{
			foreach(ParticleSystem e in ps)
			{
				if(e != null)
					Destroy(e.gameObject, e.main.duration);
			}
		}

		// Once every child system has been destroyed, the emitter removes itself.
		if (GetComponentsInChildren<ParticleSystem>().Length == 0) 
		{
			Destroy(gameObject);
		}
	}
}
