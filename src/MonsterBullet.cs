/*
 * Base behaviour for monster projectiles. InstantiateInit puts a new bullet in a charging state
 * that ignores hits until Init sets its launcher, damage and speed. Update then moves it through
 * the overridable Move and counts down its lifetime. Trigger contacts damage the player and hit
 * monsters only with friendly fire. Any solid collider other than the launcher ends the bullet
 * through DestroyBullet.
 */
using UnityEngine;

public class MonsterBullet : MonoBehaviour
{
    public Living laucher;

    protected float damage;
    protected float speed;
    private   float timer;

    protected bool friendlyFire = false;

    protected bool isCharging;

    // Fail safe
    protected bool destroyCalled;

    #region ABSTRACT CLASS MEMBER

    public virtual void Awake()
    {
        this.destroyCalled = false;
    }

    public virtual void InstantiateInit(Living laucher)
    {
        isCharging = true;
    }

    public virtual void Start()
    {
        // Lifetime in seconds; Update destroys the bullet once this drops below zero.
        this.timer = 15.0f;
        this.friendlyFire = false;
    }

    /// <summary>
    /// Set the speed, damage and launcher of the bullet and release it
    /// </summary>
    /// <param name="speed">The speed of the bullet</param>
    /// <param name="damage">The damage dealt on impact</param>
    /// <param name="laucher">The living that shot the bullet</param>
    public void Init(float speed, float damage, Living laucher)
    {
        this.laucher = laucher;
        this.damage = damage;
        this.speed = speed;
        isCharging = false;
    }
    public virtual void Move()
    {

    }
    public virtual Vector3 LastPosition => this.transform.position;
    public virtual void Update()
    {
        Move();
        this.timer -= Time.deltaTime;
        if (this.timer < 0.0f)
        {
            DestroyBullet();
        }
    }
    public virtual void PushBack(Vector3 force)
    {
        // Only the sign of speed changes, which sends straight-moving bullets back the way they
        // came.
        speed = -speed;
    }
    public void ActiveFriendlyFire()
    {
        friendlyFire = true;
    }

    public virtual void OnTriggerEnter(Collider coll)
    {
        if (destroyCalled) return;
        if (isCharging) return;
        Player_Move player = coll.gameObject.GetComponent<Player_Move>();
        Monster monster    = coll.gameObject.GetComponent<Monster>();
        var name = coll.gameObject.name;
        var lp = LastPosition;
        // In the base class LastPosition is the current position, so direction is zero; subclasses
        // return a point behind the bullet.
        Impact_Info info = new Impact_Info { impacted = coll.gameObject, direction = lp - transform.position, posInWorld = lp };
        if (player != null)
        {
            player.takeDamage(damage, laucher, info);
            // Knockback is half the damage along the travel direction, so 20 damage gives an
            // impulse of 10.
            player.AddForce(damage / 2f * (transform.position - this.LastPosition).normalized, ForceMode.Impulse);
        }

        if (monster != null && friendlyFire)
        {
            monster.takeDamage(damage, laucher, info);
            monster.AddForce(damage / 2f * (transform.position - LastPosition).normalized, ForceMode.Impulse);
            DestroyBullet(coll.ClosestPoint(transform.position));
        }
        else if (!coll.isTrigger)
        {
            // With no launcher, any solid collider ends the bullet. Otherwise the launcher's own
            // collider is skipped so the shot can leave its body.
            if(laucher == null)
            {
                DestroyBullet(coll.ClosestPoint(transform.position), coll);
            }
            else if (coll.gameObject != laucher.gameObject)
            {
                DestroyBullet(coll.ClosestPoint(transform.position), coll);
            }
        }
    }

    public virtual void OnTriggerStay(Collider coll)
    {
        // Re-running the enter logic means a collider first touched while the bullet was still
        // charging is hit once Init releases it.
        OnTriggerEnter(coll);
    }

    public virtual void DestroyBullet(Vector3 ImpactPoint = default(Vector3), Collider coll = null)
    {
        var bouncer = transform.Find("Bouncer_shoot");
        if (bouncer != null) Destroy(bouncer.gameObject);
        GFXManager.Instance.SpawnParticleEmitter(GFXManager.EmiterType.PROJECTIL_EXPLOSION, this.transform.position, this.transform.rotation, null);
        Destroy(this.gameObject);
        destroyCalled = true;

        if(coll != null)
        {
            Prop p = coll.GetComponent<Prop>();
            if (p != null)
            {
                // The Prop is pushed with strength 5 along the direction from the bullet to the
                // impact point.
                Vector3 dir = (ImpactPoint - transform.position).normalized * 5;
                p.takeDamage(dir, ImpactPoint, damage);
            }
        }
    }

    #endregion

}
