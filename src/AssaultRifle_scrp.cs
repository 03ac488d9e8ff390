/*
 * Hitscan rifle built on Primary_Weapon. Init creates four trail emitters under cannon[0] and
 * caches the child Animator. While ammo remains, Fire casts one randomly deviated ray from the
 * main camera. A hit applies damage to a Living target, or a push and damage to a Prop; non-living
 * surfaces also get impact effects. Fire then runs the on-impact hook and emits one trail particle
 * per returned effect. Init must run before Fire, because Fire reads bulletControler.
 */
using UnityEngine;
using System;
using Assets.ItemDictionary;
using Obtavik;

public class AssaultRifle_scrp : Primary_Weapon
{
    private GameObject[] bulletControler;
    private Animator annie;

    public override void Init(Weapon_base _base)
    {
        base.Init(_base);

        GFXManager gfxMan = GFXManager.Instance;

        // Fire picks a slot by casting a TypeEffect to int, so slot k holds the trail for the
        // effect whose integer value is k; these four entries must follow that numbering. A zeroed
        // local position and rotation put each emitter exactly on the muzzle.
        bulletControler = new GameObject[4];
        bulletControler[0] = gfxMan.InitParticleObject(TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, cannon[0]);
        bulletControler[0].transform.localPosition = Vector3.zero;
        bulletControler[0].transform.localRotation = Quaternion.identity;

        bulletControler[1] = gfxMan.InitParticleObject(TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_BURN, cannon[0]);
        bulletControler[1].transform.localPosition = Vector3.zero;
        bulletControler[1].transform.localRotation = Quaternion.identity;

        bulletControler[2] = gfxMan.InitParticleObject(TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_FROZEN, cannon[0]);
        bulletControler[2].transform.localPosition = Vector3.zero;
        bulletControler[2].transform.localRotation = Quaternion.identity;

        bulletControler[3] = gfxMan.InitParticleObject(TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_ELECTRIC, cannon[0]);
        bulletControler[3].transform.localPosition = Vector3.zero;
        bulletControler[3].transform.localRotation = Quaternion.identity;

        ClassicFire = true;

        // Stays null when no child has an Animator; Fire and Reload_Begin check for that before
        // setting triggers.
        annie = GetComponentInChildren<Animator>();
    }
    public override void Fire()
    {
        if (fActualAmmo > 0)
        {
            TypeEffect[] affect = new TypeEffect[] { TypeEffect.None };

            Vector3 dir = Camera.main.transform.forward;
            // The shot tilts off the view axis by up to factualDeviation degrees, and that tilt is
            // then spun around the view axis by a whole-degree roll from 0 to 359, so hits spread
            // over a cone. Example: a deviation of 3 gives a tilt in -3..3 at any roll.
            float deviationAngle = UnityEngine.Random.Range(-factualDeviation, factualDeviation);
            float rollAngle = UnityEngine.Random.Range(0, 360);

            dir = Quaternion.AngleAxis(deviationAngle, Camera.main.transform.up) * dir;
            dir = Quaternion.AngleAxis(rollAngle, Camera.main.transform.forward) * dir;

            RaycastHit rayHit;
            Ray r = new Ray(Camera.main.transform.position, dir);

            // Only layers in maskImpactable count, up to 100000 units. On a miss no trail is
            // emitted, but the animation, the sound and base.Fire still run below.
            if (Physics.Raycast(r, out rayHit, 100000, wp_base.maskImpactable))
            {
                Impact_Info info = new Impact_Info()
                {
                    impacted = rayHit.transform.gameObject,
                    direction = r.direction,
                    posInWorld = rayHit.point,
                    normal = rayHit.normal
                };

                Living imp = (rayHit.transform.gameObject.GetComponent(typeof(Living)) as Living);
                Weakness w = null;

                // When the hit collider has no Living itself, a component on a parent is looked up
                // and its m field becomes the target; w being non-null is then passed to
                // GiveDamage_ToLiving.
                if (imp == null)
                {
                    w = rayHit.transform.GetComponentInParent<Weakness>();
                    if (w != null)
                    {
                        imp = w.m;
                    }
                }

                if (imp != null)
                {
                    // Objects tagged Player take no damage from this shot.
                    if (imp.transform.tag != "Player")
                    {
                        GiveDamage_ToLiving(imp, false, info, w != null);
                    }
                }
                else
                {
                    Prop prop = rayHit.transform.GetComponent<Prop>();
                    if (prop != null)
                    {
                        prop.takeDamage(r.direction * knockBackFactor, rayHit.point, wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary);
                    }

                    // Impact particles and a decal are made only for non-living hits; the particle
                    // object removes itself after 3 seconds through DurationLife.
                    if (rayHit.transform != null)
                    {
                        GameObject go = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.BULLET_IMPACT, GFXManager.Instance.transform);
                        go.transform.position = rayHit.point;
                        go.transform.LookAt(rayHit.point + rayHit.normal);

                        DurationLife durationLife = go.AddComponent<DurationLife>();
                        durationLife.fDurationLife = 3;

                        GFXManager.Instance.AddImpactDecal(rayHit.transform, rayHit.point, rayHit.point + rayHit.normal);
                    }

                }
                // Runs for every hit, living or not; the effects it returns choose which trails
                // fire below.
                affect = call_OnImpact(info);

                for (int i = 0; i < affect.Length; i++)
                {
                    // Entry 0 always emits, even when it is None; a later entry emits only when it
                    // is not None, and the first None after entry 0 ends the loop.
                    if (i == 0 && affect[i] == TypeEffect.None || affect[i] != TypeEffect.None)
                    {
                        ParticleSystem[] parts = bulletControler[(int)affect[i]].GetComponentsInChildren<ParticleSystem>();
                        bulletControler[(int)affect[i]].transform.LookAt(rayHit.point);

                        foreach (ParticleSystem ps in parts)
                        {
                            if (ps.name == "ps_bullet")
                            {
                                ParticleSystem.MainModule pmain = ps.main;
                                // Lifetime is distance over start speed, so the particle dies at
                                // the hit point. Example: 50 units at speed 250 lasts 0.2 seconds.
                                pmain.startLifetime = (rayHit.point - cannon[0].position).magnitude/ pmain.startSpeed.constant;
                                ps.Emit(1);
                                break;
                            }
                        }
                    }
                    else
                        break;
                }
            }
            if (annie != null)
            {
                annie.SetTrigger("Fire");
            }
            GameManager.gm.PlayFeedback("warShot");
            base.Fire();
        }
    }



    private void PlayFeedBackRifle()
    {
        // Integer Range excludes its upper bound, so the clip name ends in 1 to 4.
        int ran = UnityEngine.Random.Range(1, 5);
        string onomat = "war_shot" + ran;

        GameManager.gm.PlayFeedback(onomat);
    }

    public override void Reload_Begin()
    {
        if (annie != null)
        {
            annie.SetTrigger("Reload");
        }
        base.Reload_Begin();
    }

}
