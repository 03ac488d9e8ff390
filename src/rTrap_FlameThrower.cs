/*
 * Pop-up flamethrower trap that cycles through four phases: wait, raise, fire and retract. Update
 * only counts down the phase timers and switches the flags. FixedUpdate moves the parts from those
 * flags. It lerps the base up from local y -4 and tilts the head to 90 degrees, spins the base
 * while the flame cone is active, and reverses the motion on retract.
 */
using UnityEngine;

public class rTrap_FlameThrower : MonoBehaviour
{
    //Components
    [SerializeField]
    private GameObject thrower_Base;
    [SerializeField]
    private GameObject thrower_Rotor;
    [SerializeField]
    private GameObject thrower_Head;
    [SerializeField]
    private GameObject cone;

    //Positions
    private Vector3 downPosition;
    private Vector3 upPosition;

    //Triggers and Bool
    private bool isTriggered = false;

    [SerializeField]
    private float anglePerSecond = 100;

    [Header("Trigger")]
    [SerializeField]
    private float triggerTime = 10;
    [SerializeField]
    private float triggerDuration = 5;
    [Space]
    private float tRaise = 0;
    private bool isRaising = false;
    [Space]
    private float tRetract = 0;
    private bool isRetracting = false;

    [Header("Raise")]
    [SerializeField]
    private float raiseTime = 1f;
    [Header("Retract")]
    [SerializeField]
    private float retractTime = 1f;

    // Use this for initialization
    void Start()
    {
        tRaise = 0;
        tRetract = 0;

        downPosition = new Vector3(0, -4f, 0);
        upPosition = new Vector3(0, 0, 0);

        thrower_Base.transform.localPosition = downPosition;

        cone.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        //Start raising 
        if (!isTriggered && !isRaising && !isRetracting)
        {
            // Only the first wait uses the inspector triggerTime; after each retract the wait
            // restarts at 10.
            triggerTime -= Time.deltaTime;
            if (triggerTime <= 0)
            {
                isRaising = true;
                // The raise, fire and retract timers are set to 1, 5 and 1 as each phase starts,
                // so their inspector values are replaced before use.
                raiseTime = 1f;
                tRaise = 0;
            }
        }

        if (isRaising)
        {
            raiseTime -= Time.deltaTime;
            if (raiseTime <= 0.0f)
            {
                isTriggered = true;
                triggerDuration = 5;
                isRaising = false;
            }
        }

        //Long story long
        if (isTriggered && !isRaising)
        {
            triggerDuration -= Time.deltaTime;
            if (triggerDuration <= 0.0f)
            {
                isTriggered = false;
                retractTime = 1f;
                isRetracting = true;
                tRetract = 0;
            }
        }

        // Start retracting
        if (isRetracting)
        {
            retractTime -= Time.deltaTime;
            if (retractTime <= 0.0f)
            {
                isRetracting = false;
                triggerTime = 10;
            }
        }
    }

    void FixedUpdate()
    {
        //Raising behaviour
        if (isRaising)
        {
            // raiseTime is counting down in Update at the same time, so the steps grow toward the
            // end of the phase; Lerp clamps its factor to 0..1, so the base stops at upPosition.
            tRaise += Time.fixedDeltaTime / raiseTime;

            thrower_Base.transform.localPosition = Vector3.Lerp(downPosition, upPosition, tRaise);
            thrower_Head.transform.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, new Vector3(90, 0, 0), tRaise));
        }

        // Triggered Behaviour
        if(isTriggered)
        {
            if(!cone.activeInHierarchy)
            {
                cone.SetActive(true);
            }
            // Spins about world up through the base's own position: 100 degrees per second over a
            // 0.02 s step turns 2 degrees.
            thrower_Base.transform.RotateAround(thrower_Base.transform.position, Vector3.up, anglePerSecond * Time.fixedDeltaTime);
        }

        // Retracting behaviour
        if(isRetracting)
        {
            // The cone switches off as retracting starts, before the base moves down.
            if(cone.activeInHierarchy)
            {
                cone.SetActive(false);
            }

            tRetract += Time.fixedDeltaTime / retractTime;

            thrower_Base.transform.localPosition = Vector3.Lerp(upPosition, downPosition, tRetract);
            thrower_Head.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(90,0,0), Vector3.zero, tRetract));
        }
    }
}
