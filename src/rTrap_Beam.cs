/*
 * Laser trap between an emitter and a receiver. Update keeps the beam on for activationTime
 * seconds and off for delay seconds. While on, it draws a LineRenderer along a ray from emitter
 * toward receiver, moves a spark effect to any blocking point and damages any Living the ray
 * meets.
 */
using UnityEngine;

public class rTrap_Beam : MonoBehaviour
{
    private LineRenderer beam;
    private float t = 0f;

    [Header("Path")]
    [SerializeField]
    private Transform emitter;
    [SerializeField]
    private Transform receiver;

    [Header("Collisions")]
    [SerializeField]
    private GameObject particles;
    private ParticleSystem ps;
    private ParticleSystem.EmissionModule em;

    private Vector3[] path = new Vector3[2];

    private bool isActive = true;

    [Header("Beam")]
    [Range(1, 10)]
    public float damages = 7f;
    [Range(0, 5)]
    public float activationTime = 3f;
    [Range(0, 5)]
    public float delay = 1f;

    // Use this for initialization
    void Start()
    {
        ps = particles.GetComponent<ParticleSystem>();
        em = ps.emission;
        beam = emitter.GetComponent<LineRenderer>();
    }

    void Update()
    {
        // A delay of 0 keeps the beam on all the time. t starts at 0 with isActive true, so the
        // cycle begins in its on phase.
        if (delay != 0)
        {
            t += Time.deltaTime;
            if (t >= delay && !isActive)
            {
                isActive = true;
                t = 0;
            }

            if (t >= activationTime && isActive)
            {
                isActive = false;
                t = 0;
            }
        }

        if (isActive)
        {
            beam.enabled = true;
            path[0] = emitter.position;
            path[1] = receiver.position;
            beam.SetPositions(path);

            RaycastHit hit;
            if (Physics.Raycast(emitter.position, receiver.position - emitter.position, out hit))
            {
                // The beam is cut at whatever the ray hits first; sparks show only when that
                // object is not the receiver.
                beam.SetPosition(1, hit.point);
                if (hit.transform.gameObject != receiver.gameObject)
                {
                    particles.transform.position = hit.point;
                    em.enabled = true;
                }
                else
                {
                    em.enabled = false;
                }

                if (hit.collider.GetComponent<Living>() != null)
                {
                    // Damage is per second, scaled by frame time: 7 over a 0.02 s frame deals
                    // 0.14.
                    hit.collider.GetComponent<Living>().takeDamage(damages * Time.deltaTime, null, null, false, true);
                }

            }
            else
            {
                em.enabled = false;
            }
        }

        else
        {
            beam.enabled = false;
            em.enabled = false;
        }
    }

}
