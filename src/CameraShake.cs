using UnityEngine;

/// <summary>
/// Camera shake component.
/// </summary>
public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// camTarget reference the Transform of the camera that must shake.
    /// shakeDuration is the remaining time of the shake.
    /// </summary>
    public Transform camTarget;
    public float shakeDuration,
    /// <summary>
    /// shakeAmount is the amount that the camera must shake at a time.
    /// </summary>
    shakeAmount = 0.7f,
    /// <summary>
    /// decreaseFactor is decreasing factor of shakeAmount overt time.
    /// </summary>
    decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        // Falls back to this object's own Transform.
        if (camTarget == null)
        {
            camTarget = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        // The shake is centered on the local position taken at enable time.
        originalPos = camTarget.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            // Each frame the camera is set to a fresh random offset from the origin, so shakes do
            // not build up.
            camTarget.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // A decreaseFactor above 1 ends the shake sooner; for example, 2 halves the time.
            shakeDuration -= Time.deltaTime * decreaseFactor;
            // The camera goes back to originalPos when the shake ends.
            if (shakeDuration <= 0)
            {
                camTarget.localPosition = originalPos;
            }
        }
        else
        {
            shakeDuration = 0f;
        }
    }

    /// <summary>
    /// Determine a new shaking and init it.
    /// </summary>
    /// <param name="_duration"> In seconds,determine for how long the camera must shake. </param>
    /// <param name="_amount"> the amount of shake. </param>
    public void SetNewShake(float _duration, float _amount)
    {
        // Sets the resting point from the current position; a call made during a shake keeps the
        // resting point rather than the current offset.
        if (shakeDuration <= 0)
        {
            originalPos = camTarget.localPosition;
        }
        shakeDuration = _duration;
        shakeAmount = _amount;
    }

    /// <summary>
    /// Stop the camera from shaking.
    /// </summary>
    public void StopShake()
    {
        shakeDuration = 0f;
    }
}
