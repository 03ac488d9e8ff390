/*
 * Fires a spread of hitscan pellets in one shot. Each Fire with ammo left casts NbrBullet_Pershot
 * rays from the main camera, each turned by a random offset inside a cone. Only the first
 * impactable hit of each ray is handled: Living targets take damage, props take damage and get a
 * decal, and a trail particle is emitted toward the hit for the effects reported by call_OnImpact.
 * The animation trigger, feedback and base.Fire then run once for the whole shot, and Reload_Begin
 * adds the reload animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Obtavik;

public class Shotgun_scrp : Primary_Weapon
{
    [SerializeField] private int NbrBullet_Pershot;
    Vector3 vecDeviation;
    /// <summary>
    /// Indices 0 to 3 hold the default, burn, frozen and electric trails in the order Init creates
    /// them, and Fire reads them through the int value of a TypeEffect.
    /// </summary>
    private GameObject[] bulletControler;

    Animator annie;


    override public void Init(Weapon_base _base)
    {
        base.Init(_base);
        GFXManager gl = GFXManager.Instance;

        //init bullet particulSistem
        bulletControler = new GameObject[4];
        bulletControler[0] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, cannon[0]);
        bulletControler[0].transform.localPosition = Vector3.zero;
        bulletControler[0].transform.localRotation = Quaternion.identity;

        bulletControler[1] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_BURN, cannon[0]);
        bulletControler[1].transform.localPosition = Vector3.zero;
        bulletControler[1].transform.localRotation = Quaternion.identity;

        bulletControler[2] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_FROZEN, cannon[0]);
        bulletControler[2].transform.localPosition = Vector3.zero;
        bulletControler[2].transform.localRotation = Quaternion.identity;

        bulletControler[3] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_ELECTRIC, cannon[0]);
        bulletControler[3].transform.localPosition = Vector3.zero;
        bulletControler[3].transform.localRotation = Quaternion.identity;

        annie = GetComponentInChildren<Animator>();

        ClassicFire = true;
        isDeviationWp = false;
    }

    override public void Fire()
    {

        if (fActualAmmo > 0)
        {
            TypeEffect[] typeEffect = new TypeEffect[1] { TypeEffect.None };

            for (int numberBullet = 0; numberBullet < NbrBullet_Pershot; numberBullet++)
            {


                //Create a vector pointing the direction the bullet will fly in
                Vector3 dir = Camera.main.transform.forward;
                // The first rotation tilts the camera forward by up to maxDeviationRate degrees
                // around the camera's up axis. The second spins that vector by a random 0 to 359
                // degrees around forward, so each pellet lands in a cone with a half-angle of
                // maxDeviationRate.
                float halfhorAngle = Random.Range(-maxDeviationRate, maxDeviationRate);
                float rollAngle = Random.Range(0, 360);
                dir = Quaternion.AngleAxis(halfhorAngle, Camera.main.transform.up) * dir;
                dir = Quaternion.AngleAxis(rollAngle, Camera.main.transform.forward) * dir;


                //Cast the bullet ray
                RaycastHit hit;
                // Only the Ray value is kept from ScreenPointToRay; its origin and direction are
                // replaced next with the camera position and the pellet direction.
                var ray = Camera.main.ScreenPointToRay(transform.forward);
                ray.origin = Camera.main.transform.position;
                ray.direction = dir;

                // A pellet that hits nothing impactable within 100000 units deals no damage and
                // draws no trail.
                if (Physics.Raycast(ray, out hit, 100000F, wp_base.maskImpactable))
                {
                    Impact_Info impact_ = new Impact_Info()
                    {
                        impacted = hit.transform.gameObject,
                        direction = ray.direction,
                        posInWorld = hit.point,
                        normal = hit.normal
                    };

                    var monsterTouch = hit.transform.gameObject.GetComponent(typeof(Living)) as Living;
                    Weakness colliderAreWeakness = null;

                    if (monsterTouch == null)
                    {
                        // When the hit collider carries no Living, a parent component can supply
                        // one; finding it makes the last GiveDamage_ToLiving argument true.
                        colliderAreWeakness = hit.transform.GetComponentInParent<Weakness>();
                        if (colliderAreWeakness != null)
                        {
                            monsterTouch = colliderAreWeakness.m;
                        }
                    }

                    if (monsterTouch != null)
                    {
                        // Player-tagged Living targets are skipped.
                        if (monsterTouch.transform.tag != "Player")
                        {
                            GiveDamage_ToLiving(monsterTouch, false, impact_, colliderAreWeakness != null);
                        }
                    }
                    else
                    {
                        Prop prop = hit.transform.GetComponent<Prop>();
                        if (prop != null)
                        {
                            prop.takeDamage(ray.direction.normalized * knockBackFactor, hit.point, wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary);
                        }
                        if (hit.transform != null)
                        {
                            // The decal is placed at the hit point, faces along the surface normal
                            // and is given a DurationLife of 3; AddImpactDecal also records the
                            // hit on the struck transform.
                            var decal = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.BULLET_IMPACT, GFXManager.Instance.transform);
                            decal.transform.position = hit.point;
                            decal.transform.LookAt(hit.point + hit.normal);
                            DurationLife duree = decal.AddComponent<DurationLife>();
                            duree.fDurationLife = 3;
                            GFXManager.Instance.AddImpactDecal(hit.transform, hit.point, hit.point + hit.normal);
                        }
                    }

                    //init passifs par rapport aux type d'arme
                    typeEffect = call_OnImpact(impact_);
                    for (int i = 0; i < typeEffect.Length; i++)
                    {


                        // Index 0 always draws a trail, even for None, which gives the default
                        // trail. Later entries draw only while they carry an effect, and the loop
                        // stops at the first None after index 0.
                        if ((i == 0 && typeEffect[i] == TypeEffect.None) || typeEffect[i] != TypeEffect.None)
                        {
                            //get le particulSystems
                            var particleSystems = bulletControler[(int)typeEffect[i]].GetComponentsInChildren<ParticleSystem>();

                            bulletControler[(int)typeEffect[i]].transform.LookAt(hit.point);
                            //on set le bullet
                            foreach (var Childitem in particleSystems)
                            {
                                if (Childitem.name == "ps_bullet")
                                {
                                    var main = Childitem.main;
                                    // Lifetime is the cannon-to-hit distance over the constant
                                    // start speed, so the trail particle ends at the hit. For
                                    // example, 30 units at a speed of 60 gives 0.5 seconds.
                                    main.startLifetime = (hit.point - cannon[0].position).magnitude / main.startSpeed.constant;
                                    Childitem.Emit(1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            //ainimation purge
            annie.SetTrigger("Next");
            GameManager.gm.PlayFeedback("Shotgun");
            // base.Fire runs once per shot, not once per pellet, and only when ammo was above
            // zero.
            base.Fire();
        }
    }

    override public void Reload_Begin()
    {
        // The Reloading trigger is set before base.Reload_Begin runs.
        annie.SetTrigger("Reloading");
        base.Reload_Begin();
    }
}
