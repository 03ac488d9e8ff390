/*
 * Drives a held flame stream whose damage comes from a trigger capsule rather than from raycasts.
 * Init sizes the capsule to Distance and Radius, and the first Update aims and stretches the flame
 * particles to the same reach. Fire drains fAmmo by frame time on each call, so fAmmo counts
 * seconds of flame. While IsOnFire is set, OnTriggerStay damages, burns and hurts props inside the
 * capsule. EndFire runs when Fire2 is released or fAmmo runs out; it stops the particles and sets
 * a cooldown that grows with the flame time used.
 */
using UnityEngine;

public class FlameThrower_scrp : Secondary_Weapon {

    [SerializeField] float maxAmmoPerShot;
    [SerializeField] float MalusCooldownPerAmmo;
    [SerializeField] float DamagePerSeconde;
    [SerializeField] private float Distance;
    [SerializeField] private float Radius;


    private float fAmmo;
    private bool IsOnFire;

    private bool isInit;

    public override void Init(Weapon_base _base)
    {
        base.Init(_base);
        CapsuleCollider capsule = GetComponent<CapsuleCollider>();
        if(capsule!=null)
        {
            capsule.isTrigger = true;
            capsule.height = Distance;
            capsule.radius = Radius;
            // A height of Distance centered at Distance / 2 puts one end of the capsule at the
            // weapon and the other end Distance ahead. For example, a Distance of 8 gives a center
            // at local z 4.
            capsule.center = new Vector3(0, 0, Distance / 2);
        }
    }

    /// <summary>
    /// Assigns newLayer to obj and then recurses into each child transform, so the whole hierarchy
    /// below obj ends up on the same layer. A null obj ends that branch of the walk at once.
    /// </summary>
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public override void Update()
    {
        if (!isInit)
        {
            if (onFireParticulTab != null)
            {
                foreach (var particul in onFireParticulTab)
                {
                    Camera fpCam = Camera.main;
                    Camera weaponCam = wp_base.GetComponentInParent<Camera>();

                    // Taking each particle object's screen position from the weapon camera and
                    // turning it back into world space with the main camera moves the object to
                    // the point where it appears on screen.
                    Vector3 screenPos = weaponCam.WorldToScreenPoint(particul.transform.position);
                    particul.transform.position = fpCam.ScreenToWorldPoint(screenPos);

                    var particulSystems = particul.GetComponentsInChildren<ParticleSystem>();
                    foreach(var particulSystem in particulSystems)
                    {
                        if (particulSystem != null && Distance != 0)
                        {
                            var shape = particulSystem.shape;
                            var particulmain = particulSystem.main;

                            // Lifetime is the remaining reach divided by speed, so particles die
                            // near the capsule end. Distance 10, a forward offset of 1 and a
                            // constant start speed of 3 give 3 seconds. This reads
                            // startSpeed.constant, the constant form of the start speed.
                            particulmain.startLifetime = (Distance - Vector3.Dot(fpCam.transform.forward, particul.transform.localPosition)) / particulmain.startSpeed.constant;

                            shape.radius = 0;
                            shape.angle = Radius*5;
                        }
                    }
                    particul.transform.LookAt(Camera.main.transform.position + Camera.main.transform.forward * Distance, Vector3.up);
                }
            }
            // isInit is set even when onFireParticulTab is null, so this setup runs only on the
            // first Update.
            isInit = true;
        }

        if (IsOnFire && !Input.GetButton("Fire2"))
        {
            EndFire();
        }
        else
        {
            // The tank is refilled only while idle and off cooldown, so a partly used tank waits
            // out the cooldown set by EndFire first.
            if (coolDownTimer <= 0 && fAmmo < maxAmmoPerShot && !IsOnFire)
            {
                fAmmo = maxAmmoPerShot;
            }
        }
        base.Update();
    }

    public override void Fire()
    {
        if (coolDownTimer <= 0)
        {
            if (!IsOnFire)
            {
                if (onFireParticulTab != null)
                {
                    foreach (var particul in onFireParticulTab)
                    {
                        var particulSystems = particul.GetComponentsInChildren<ParticleSystem>();
                        foreach (var particulSystem in particulSystems)
                        {
                            particulSystem.Play();
                        }
                    }
                }
                if (fAmmo < maxAmmoPerShot)
                    fAmmo = maxAmmoPerShot;
            }
            IsOnFire = true;

            // Subtracting frame time makes maxAmmoPerShot a burst length in seconds.
            fAmmo -= Time.deltaTime;

            PassifDelegateContainer passif = PassifDelegateContainer.Instance;
            passif.OnActive_Action(passif.OnFire_Secondary);

            if (fAmmo <= 0)
            {
                EndFire();
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if (IsOnFire)
        {
            // Converting the layer index to its name and back to a mask gives a single-bit mask
            // for other's layer, which is then tested against the impactable layers.
            if ((LayerMask.GetMask(LayerMask.LayerToName(other.gameObject.layer)) & wp_base.maskImpactable) != 0)
            {
                Living monsterTouch = other.gameObject.GetComponent<Living>();
                if (monsterTouch != null)
                {
                    Impact_Info impact_ = new Impact_Info()
                    {
                        impacted = other.gameObject,
                        direction = (other.transform.position - Camera.main.transform.position).normalized,
                        posInWorld = other.transform.position,
                    };

                    GiveDamage_ToLiving(monsterTouch, true, impact_, false);

                    PassifUtility.BurnLiving(monsterTouch, 5, 5);
                    

                    if (wp_base.isHitShoot)
                            NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", false);
                }

                Prop prop = other.transform.GetComponent<Prop>();
                if (prop != null)
                {
                    // Prop damage is scaled by Time.deltaTime, so a prop inside the flame loses
                    // about FullComputeValue_DamageSecondary per second of contact.
                    prop.takeDamage(Vector3.zero, other.transform.position, wp_base.Player.CurrentStat.FullComputeValue_DamageSecondary * Time.deltaTime);
                }
            }
        }
    }

    private void EndFire()
    {
        // Since fAmmo starts at maxAmmoPerShot and only decreases, the absolute difference is the
        // flame time used. With maxAmmoPerShot 3, 1 second left and MalusCooldownPerAmmo 2, the
        // cooldown is the base secondary cooldown plus 4.
        coolDownTimer = wp_base.Player.CurrentStat.CooldownSecondaryTime.Value + Mathf.Abs(fAmmo - maxAmmoPerShot) * MalusCooldownPerAmmo;
        if (onFireParticulTab != null)
        {
            foreach (var particul in onFireParticulTab)
            {
                var particulSystems = particul.GetComponentsInChildren<ParticleSystem>();
                foreach (var particulSystem in particulSystems)
                {
                    particulSystem.Stop();
                }
            }
        }
        IsOnFire = false;
    }
}
