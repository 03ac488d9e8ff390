/*
 * Turns mouse movement into a first-person view rotation. Each frame it adds to the yaw and pitch,
 * clamps the pitch and rebuilds the local rotation with roll at zero. The rotation is still
 * reapplied when the player's movement component locks the camera.
 */
using UnityEngine;

/// <summary>
/// Component who moves the Camera for First Person Mode.
/// </summary>
public class Camera_Move : MonoBehaviour {
    
    
    public Vector3 CurrentRot;
    public Quaternion CurQuat;
    private Player_Move pm;
    public GameObject obj;

    private float deltaTime;
    public float SensitiveX = 80f;
    public float SensitiveY = 80f;
    public float RotationMax = 90f;
    public float RotationMin = -90f;
    
    
    void Start()
    {
        pm = Obtavik.GameManager.gm.GetPlayer().GetComponent<Player_Move>();
        Cursor.lockState = CursorLockMode.Locked;
    }
    
    // Update is called once per frame
    void Update()
    {
        deltaTime = Time.deltaTime;
        if (!pm.LockedCamera)
        {
            // Sensitivity is divided by 60, so the default of 80 turns about 1.33 degrees per axis
            // unit.
            CurrentRot.y += Input.GetAxis("Mouse X") * SensitiveX / 60;
            CurrentRot.x -= Input.GetAxis("Mouse Y") * SensitiveY / 60;

            CurrentRot.x = Mathf.Clamp(CurrentRot.x, RotationMin, RotationMax);
        }
        transform.localEulerAngles = new Vector3(CurrentRot.x, CurrentRot.y, 0f);
    }
}
