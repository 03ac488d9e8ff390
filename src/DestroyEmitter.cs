/*
 * Declares a MonoBehaviour with only an empty constructor.
 */
using UnityEngine;

public class DestroyEmitter : MonoBehaviour {

	public DestroyEmitter()
	{
	}

}
