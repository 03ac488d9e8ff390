using UnityEngine;

/// <summary>
/// Empty component with no behavior.
/// </summary>
public class SoundLibrary : MonoBehaviour
{
  public SoundLibrary() { }
	// Use this for initialization
	void Start ()
  {
	}

	// Update is called once per frame
	void Update ()
  {
	}
}
