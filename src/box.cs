using UnityEngine;

/// <summary>
/// Empty behaviour; it adds nothing at run time.
/// </summary>
public class box : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}
}
