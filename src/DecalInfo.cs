/*
 * Runs a decal's lifetime: it is placed in the world, fades out over Duration, and is then parked
 * under GFXManager and deactivated.
 */
using UnityEngine;

public class DecalInfo : MonoBehaviour {

	float timer;
	public float Timer
	{
		get
		{
			return timer;
		}
	}

	public Material mat;
	int indiceDec;

	public float Duration;

	/// <summary>
	/// Cloning the material lets each decal fade on its own without changing the shared material.
	/// </summary>
	public void Init(int indice)
	{
		Decal decal = GetComponentInChildren<Decal> ();
		mat = new Material (decal.m_Material);
		decal.m_Material = mat;

		indiceDec = indice;
	}

	void Start()
	{
		if (mat == null) 
		{
			Init (0);
		}
	}

	public void SetInWorld(Transform newParent ,Vector3 _posInWorld, Vector3 _LookAtPoint)
	{
		// The offset grows with indiceDec: with index 3 the position moves by 0.0003 times
		// _LookAtPoint.
		transform.position = _posInWorld + _LookAtPoint * indiceDec * 0.0001f;
		transform.LookAt(_LookAtPoint);
		transform.Rotate (0, 0, Random.Range (0, 359),Space.Self);


		Rigidbody r = newParent.GetComponent<Rigidbody> ();
		Prop p = newParent.GetComponent<Prop> ();
		// Parenting to the hit object happens only when it has a Rigidbody or a Prop.
		if (r != null || p != null) 
		{
			transform.SetParent (newParent,true);
		}
		
		timer = Duration;
		gameObject.SetActive(true);
	}

	void Update ()
	{
		if (timer > 0) 
		{
			timer -= Time.deltaTime;

			if(mat != null)
			{
				// The alpha eases from 1 toward 0 as timer falls from Duration.
				mat.SetFloat("indiceAlpha",Obtavik.Ease.quadInOut(timer/Duration));
			}

			if(timer <= 0)
			{
				transform.SetParent(GFXManager.Instance.transform,true);
				transform.position = new Vector3(0,0,0);
				transform.localScale = new Vector3(1,1,1);


				gameObject.SetActive(false);
			}
		}
	}

	public void GoHome()
	{
		timer = 0;
		transform.SetParent(GFXManager.Instance.transform,true);
		transform.position = new Vector3(0,0,0);
		transform.localScale = new Vector3(1,1,1);
		
		
		gameObject.SetActive(false);
	}

}
