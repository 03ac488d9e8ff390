/*
 * Physics prop: takeDamage pushes the Rigidbody at the hit point and activates an optional Pop,
 * and on destroy each child DecalInfo gets GoHome.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Prop : MonoBehaviour
{
    private Rigidbody rb;
	private Pop pop;
	// Use this for initialization
	void Start ()
	{
		rb = GetComponent<Rigidbody>();
		pop = GetComponent<Pop>();
	}

	/// <summary>
	/// Start must have run first, since rb is cached there.
	/// </summary>
	public virtual void takeDamage(Vector3 hitForce, Vector3 hitPoint, float fDamageAmount)
	{
       rb.AddForceAtPosition(hitForce, hitPoint);
	   if(pop != null)
	   {
	   		pop.Activate();
	   }
	}
	
	void OnDestroy()
	{
		DecalInfo[] decals = GetComponentsInChildren<DecalInfo>();
		if(decals.Length > 0)
		{
			foreach(DecalInfo decal in decals)
			decal.GoHome();
		}
	}
}
