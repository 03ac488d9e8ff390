/*
 * Pushes and damages everything inside a box in front of the weapon in one instant blast. Start
 * sizes the trigger BoxCollider from sizeOfBox, and Fire reuses that size for a Physics.OverlapBox
 * query at the same place, so the collider and the hit area match. Each non-Player collider found
 * is handled by its kind. A Living takes damage and an impulse, an enemy bullet is pushed back and
 * turned friendly, and anything else is damaged as a Prop or shoved as a Rigidbody.
 */
using UnityEngine;

public class Bumper_scrp : Secondary_Weapon
{
    [SerializeField] float BumpForce = 10;
    [SerializeField] Vector3 sizeOfBox;
    [SerializeField] float raduis;
    BoxCollider bumpCollider;

    public override void Start()
    {
        //on met la taille du collider
        bumpCollider = GetComponent<BoxCollider>();
        bumpCollider.isTrigger = true;
        bumpCollider.size = sizeOfBox;
        // Shifting the center by half the depth makes the box start at the weapon and reach
        // forward. With sizeOfBox (2, 2, 6) the center sits at local z 3, so the box spans local z
        // 0 to 6.
        bumpCollider.center = new Vector3(0, 0, sizeOfBox.z / 2);
        base.Start();
    }

    public override void Fire()
    {
        if (coolDownTimer <= 0)
        {
            //on collecte les colliders touchés
            int mask = wp_base.maskImpactable | LayerMask.GetMask("Bullet");
            // The query center repeats the collider's forward offset and takes half the size as
            // extents, e.g. (1, 1, 3) for the box above. The mask adds the Bullet layer to the
            // impactable layers, and QueryTriggerInteraction.Collide lets trigger colliders count.
            Collider[] collidersTouch = Physics.OverlapBox(transform.position + transform.forward * sizeOfBox.z / 2, (bumpCollider.size) / 2, bumpCollider.transform.rotation, mask, QueryTriggerInteraction.Collide);
            foreach (Collider target in collidersTouch)
            {
                if (target.tag != "Player")
                {
                    Living monsterTouch = target.gameObject.GetComponent<Living>();
                    if (monsterTouch != null)
                    {
                        Impact_Info impact_ = new Impact_Info()
                        {
                            impacted = target.gameObject,
                            direction = (target.transform.position - Camera.main.transform.position).normalized,
                            posInWorld = target.transform.position,
                        };

                        GiveDamage_ToLiving(monsterTouch, false, impact_, true);
                        // Every push direction runs from the main camera to the target, not from
                        // the weapon, so targets are driven along the player's line of sight with
                        // BumpForce as the impulse size.
                        monsterTouch.AddForce((target.transform.position - Camera.main.transform.position).normalized * BumpForce, ForceMode.Impulse);
                        if (wp_base.isHitShoot)
                            NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", false);
                    }
                    else if (target.gameObject.layer == LayerMask.NameToLayer("Bullet"))
                    {
                        MonsterBullet bullet = target.GetComponent<MonsterBullet>();
                        if (bullet != null)
                        {
                            Vector3 firce = (bullet.transform.position - Camera.main.transform.position).normalized * BumpForce;
                            bullet.PushBack(firce);
                            bullet.ActiveFriendlyFire();
                        }
                    }
                    else
                    {
                        Prop prop = target.transform.GetComponent<Prop>();
                        Rigidbody body = target.GetComponent<Rigidbody>();
                        if (prop != null)
                        {
                            prop.takeDamage((target.transform.position - Camera.main.transform.position).normalized * BumpForce, target.transform.position, wp_base.Player.CurrentStat.FullComputeValue_DamageSecondary);
                        }
                        else if (body != null)
                        {
                            body.AddForce((body.transform.position - Camera.main.transform.position).normalized * BumpForce, ForceMode.Impulse);
                        }
                    }
                }
            }
            // base.Fire runs once per blast, after every target has been handled, and only when
            // the cooldown check above passed.
            base.Fire();
        }
    }


}
