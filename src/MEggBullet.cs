/*
 * Parabolic monster bullet that hatches a monster where it lands. It starts as a trigger so it can
 * leave its launcher and turns solid once it exits the launcher's collider. It faces along its
 * velocity every frame. On a solid collision it damages the player, or a monster when friendly
 * fire is on, and then DestroyBullet spawns the creature and removes the egg.
 */
using UnityEngine;

public class MEggBullet : MParabolicBullet
{
    public override void Awake()
    {
        base.Awake();
        // A zero velocity gives no facing for LookRotation, so the rotation is set only once the
        // body is moving.
        if (rb.velocity != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(rb.velocity, transform.up);
        }
    }

    public override void DestroyBullet(Vector3 ImpactPoint = default(Vector3), Collider coll = null)
    {
        Debug.Log("SpawnMonster");
        var pop = GetComponent<Pop>();

        // The hatched monster is shoved horizontally away from the launcher at speed 13: an egg
        // landing due east of it sends the monster east at 13. The launcher must be a Monster, and
        // its room receives the new creature.
        var pushVelocity = (transform.position - laucher.transform.position);
        pushVelocity.y = 0f;
        pushVelocity = pushVelocity.normalized * 13;
        var cancer = pop.PopCancer((laucher as Monster).room);
        cancer.rb.velocity = pushVelocity;
        cancer.transform.position = ImpactPoint;
        base.DestroyBullet();
    }

    public override void Move()
    {
        base.Move();
        transform.rotation = Quaternion.LookRotation(rb.velocity, transform.up);
    }

    /// <summary>
    /// Left empty so the base trigger damage path never runs for the egg; its hits come through
    /// OnCollisionEnter instead.
    /// </summary>
    public override void OnTriggerEnter(Collider coll)
    {
    }

    /// <summary>
    /// The egg starts as a trigger so it can leave the launcher's body; once it leaves the
    /// launcher, its own collider is made solid.
    /// </summary>
    public override void OnTriggerExit(Collider coll)
    {
        if (laucher == coll.GetComponent<Living>())
        {
            Debug.Log("Active trigger");
            GetComponent<Collider>().isTrigger = false;
        }
    }

    public void OnCollisionEnter(Collision coll)
    {
        if (destroyCalled) return;
        if (isCharging) return;

        Player_Move player = coll.gameObject.GetComponent<Player_Move>();
        Monster monster = coll.gameObject.GetComponent<Monster>();
        var lp = LastPosition;
        Impact_Info info = new Impact_Info {impacted = coll.gameObject, direction = lp - transform.position, posInWorld = lp};
        if (player != null)
        {
            player.takeDamage(damage, null, info);
            player.AddForce(damage / 2f * (transform.position - this.LastPosition).normalized, ForceMode.Impulse);
        }

        if (monster != null && friendlyFire)
        {
            monster.takeDamage(damage, null, info);
            monster.AddForce(damage / 2f * (transform.position - this.LastPosition).normalized, ForceMode.Impulse);
        }

        DestroyBullet(coll.contacts[0].point);
    }
}
