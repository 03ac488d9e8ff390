using UnityEngine;

/// <summary>
/// The rotation of the object will always look at the camera.
/// </summary>
public class CameraFacingBillboard : MonoBehaviour
{
    public Camera cam; //camera that is looked at
    void Update()
    {
        if (cam != null)
        {
            // Copies the camera's orientation instead of aiming at its position, so every sprite
            // faces the same way.
            transform.LookAt(transform.position + cam.transform.rotation * Vector3.forward, cam.transform.rotation * Vector3.up);
        }
    }
}
