/*
 * Rigidbody-driven monster bullet. Init sets its launch velocity and a custom gravity, and
 * FixedUpdate adds that gravity downward as an acceleration on each physics step. Awake makes its
 * collider a trigger. PushBack replaces the velocity instead of negating speed.
 */
using UnityEngine;

public class MParabolicBullet : MonsterBullet
{
    protected Rigidbody rb;
    protected float gravity;

    public override void Awake()
    {
        this.rb = GetComponent<Rigidbody>();
        Collider coll = GetComponent<Collider>();
        coll.isTrigger = true;
    }
    public override void Start()
    {
        base.Start();
    }
    public override Vector3 LastPosition => base.LastPosition;

    public override void PushBack(Vector3 force)
    {
        rb.velocity = force;
    }

    public void Init(Living laucher, Vector3 force, float gravity, float damage, Vector3 targetASuppr)
    {
        Init(speed, damage, laucher);
        rb.velocity = force;
        this.gravity = gravity;
    }

    public void FixedUpdate()
    {
        rb.AddForce(gravity * Vector3.down, ForceMode.Acceleration);
    }

    public virtual void OnTriggerExit(Collider coll)
    {
    }
}
