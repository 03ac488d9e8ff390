/*
 * Serializable UnityEvent with a float argument, so float listeners can be wired in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class EasingEvent : UnityEvent<float>
{
}
