using UnityEngine;

/// <summary>
/// Destroys its object fDurationLife seconds after its first frame. Start runs before the first
/// Update, so setting fDurationLife right after AddComponent still takes effect.
/// </summary>
public class DurationLife : MonoBehaviour
{
    private float fTimerLife;
    public float fDurationLife;
    // Use this for initialization
    void Start()
    {
        fTimerLife = 0;
    }

    // Update is called once per frame
    void Update()
    {
        fTimerLife += Time.deltaTime;

        if (fTimerLife >= fDurationLife)
        {
            // The ParticleSystem component is destroyed first, then the object itself.
            Destroy(gameObject.GetComponent<ParticleSystem>());
            Destroy(gameObject);
        }
    }
}
