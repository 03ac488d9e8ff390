/*
 * A component that only holds a reference to a Monster and has no behaviour of its own.
 */
using UnityEngine;

public class Weakness : MonoBehaviour
{
	public Monster m;
}
