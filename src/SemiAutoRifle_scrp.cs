/*
 * Implements a charge-and-release hitscan rifle. Fire adds frame time to fTimmerCharge, up to
 * DurationCharge, and spends ammo in proportion. OnEndFire then fires one piercing ray whose
 * damage and pierce count scale with the charge fraction, draws a trail per hit, spends any
 * missing minimum ammo and resets the charge state. Particle objects made in Init are shared by
 * both methods: duringCharge plays while charging, holdCharge plays once the charge stops growing,
 * and one of four trail emitters is picked per hit by impact effect.
 */
using System.Linq;
using Obtavik;
using UnityEngine;

public class SemiAutoRifle_scrp : Primary_Weapon
{
    /// <summary>
    /// Indices 0 to 3 hold the default, burn, frozen and electric trails in the order Init creates
    /// them. OnEndFire picks one through the int value of a TypeEffect.
    /// </summary>
    GameObject[] bulletControler;
    GameObject duringCharge; //particle system qui jouent au début directement après le fire
    GameObject holdCharge;   //particle system qui jouent après le charge

    [SerializeField] private float MaxChargeFactor;
    [SerializeField] private float DurationCharge;
    [SerializeField] private float AmmoPerMaxShoot;
    [SerializeField] private float MinimumAmmoPerShoot;
    [SerializeField] private int NbrMaxShootPerfored;

    private bool bCharged;
    private float fTimmerCharge;

    private Animator annie;

    override public void Init(Weapon_base _base)
    {
        base.Init(_base);
        GFXManager gl = GFXManager.Instance;

        //init bullet particulSistem
        bulletControler = new GameObject[4];
        bulletControler[0] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, cannon[0]);
        bulletControler[0].transform.localPosition = Vector3.zero;
        bulletControler[0].transform.localRotation = Quaternion.identity;

        bulletControler[1] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_TRAIL_BURN, cannon[0]);
        bulletControler[1].transform.localPosition = Vector3.zero;
        bulletControler[1].transform.localRotation = Quaternion.identity;

        bulletControler[2] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_TRAIL_FROZEN, cannon[0]);
        bulletControler[2].transform.localPosition = Vector3.zero;
        bulletControler[2].transform.localRotation = Quaternion.identity;

        bulletControler[3] = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_TRAIL_ELECTRIC, cannon[0]);
        bulletControler[3].transform.localPosition = Vector3.zero;
        bulletControler[3].transform.localRotation = Quaternion.identity;

        //init Charge
        duringCharge = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_CHARGE, cannon[0]);
        duringCharge.transform.localPosition = Vector3.zero;
        duringCharge.transform.localRotation = Quaternion.identity;

        holdCharge = gl.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle, GFXManager.EmiterType.CANON_CHARGED, cannon[0]);
        holdCharge.transform.localPosition = Vector3.zero;
        holdCharge.transform.localRotation = Quaternion.identity;

        ParticleSystem[] particleChild = duringCharge.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem child in particleChild)
        {
            var childmain = child.main;
            // Each charging particle system's duration is multiplied by DurationCharge, so a
            // system authored at 1 second lasts exactly the charge time.
            childmain.duration *= DurationCharge;
        }

        //autre
        ClassicFire = false;
        bCharged = false;

        annie = GetComponentInChildren<Animator>();
    }
    override public void Fire()
    {
        // fTimmerCharge stays at zero until a charging call adds to it, so the charge effects and
        // the Charge animation start at the beginning of a charge.
        if (fTimmerCharge <= 0)
        {
            ParticleSystem[] particleChild = duringCharge.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem child in particleChild)
            {
                child.Play();
            }
            annie.SetTrigger("Charge");
        }

        if (fActualAmmo > 0 && fTimmerCharge < DurationCharge)
        {
            //augmente le timer du charge
            fTimmerCharge += Time.deltaTime;
            //si le timmer est supérieur a la durée du charge max
            if (fTimmerCharge > DurationCharge)
            {
                //on ne retire que les munitions du temps restant avant le charge max
                fActualAmmo -= AmmoPerMaxShoot * ((Time.deltaTime - (fTimmerCharge - DurationCharge)) / DurationCharge);
                // For example, with DurationCharge 2, a timer of 1.98 and a frame of 0.05, the
                // timer reaches 2.03. Only 0.02 of that frame counts, costing AmmoPerMaxShoot ×
                // 0.01. The timer is then clamped to 2, so the ratio in OnEndFire stays at most 1.
                fTimmerCharge = DurationCharge;
            }
            else
            {
                //on diminue les ammo par rapport a la durée du charge
                fActualAmmo -= AmmoPerMaxShoot * (Time.deltaTime / DurationCharge);
            }

            // base.Fire runs only on calls that added charge. It does not run once the charge is
            // full or the ammo is empty.
            base.Fire();
        }
        else
        {
            // This branch is reached when the charge is full or the ammo ran out. bCharged makes
            // the held effect start once per charge.
            if (!bCharged)
            {
                //active le effet de Charged
                ParticleSystem[] particleChild = holdCharge.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem child in particleChild)
                {
                    child.Play(true);
                }

                bCharged = true;
                //si le canon n'est pas completement charger on desactive le effet du chargement
                if (fTimmerCharge < DurationCharge)
                {
                    ParticleSystem[] particleChild2 = duringCharge.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem child in particleChild2)
                    {
                        child.Stop();
                    }
                }
            }
        }
    }
    override public void OnEndFire()
    {
        // The shot ray starts at the main camera and follows its forward direction; only the
        // trails start from the cannon.
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        TypeEffect[] typeEffect = new TypeEffect[1] { TypeEffect.None };
        //tableau trié dans l'ordre de distance
        RaycastHit[] OrderByDistRaycastHittab = Physics.RaycastAll(ray, 100000F, wp_base.maskImpactable)
            .OrderBy(h => h.distance)
            .ToArray();

        // When nothing is hit, damage, trails and decals are skipped. The charge effect stop, ammo
        // minimum and reset below still run.
        if (OrderByDistRaycastHittab.Length > 0)
        {
            float Ratio = (fTimmerCharge / DurationCharge);
            float dammageDealt = wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary;
            // Damage grows linearly with charge. A base of 10 at half charge with MaxChargeFactor
            // 2 gives 10 + 10 × 0.5 × 2 = 20.
            dammageDealt += dammageDealt * Ratio * MaxChargeFactor;
            // The pierce count is one plus the truncated share of NbrMaxShootPerfored. A value of
            // 3 at half charge gives 1 + 1 = 2 Living targets, and an uncharged shot still hits 1.
            int nbrMaxShootperfored = 1 + (int)(NbrMaxShootPerfored * Ratio);
            // Holds the last Living damaged, so several colliders of one creature lying in a row
            // count as one target and use one pierce.
            Living lastMonsterTouch = null;

            for (int i = 0; i < OrderByDistRaycastHittab.Length && nbrMaxShootperfored > 0; i++)
            {
                Impact_Info impact_ = new Impact_Info()
                {
                    impacted = OrderByDistRaycastHittab[i].transform.gameObject,
                    direction = ray.direction,
                    posInWorld = OrderByDistRaycastHittab[i].point,
                    normal = OrderByDistRaycastHittab[i].normal,
                };

                var monsterTouch = OrderByDistRaycastHittab[i].transform.gameObject.GetComponent(typeof(Living)) as Living;
                Weakness colliderAreWeakness = null;

                if (monsterTouch == null)
                {
                    // A collider without its own Living is checked for a parent component that
                    // supplies one. Finding that component later makes the last
                    // GiveDamage_ToLiving argument true.
                    colliderAreWeakness = OrderByDistRaycastHittab[i].transform.GetComponentInParent<Weakness>();
                    if (colliderAreWeakness != null)
                    {
                        monsterTouch = colliderAreWeakness.m;
                    }
                }

                if (monsterTouch != null)
                {
                    if (lastMonsterTouch != monsterTouch)
                    {
                        // When the body itself was hit, the next hit in distance order is checked
                        // for that parent component. It counts only if it belongs to the same
                        // Living, so a ray passing through the body into that part still sets the
                        // flag.
                        if (colliderAreWeakness == null && i < OrderByDistRaycastHittab.Length - 1)
                        {
                            colliderAreWeakness = OrderByDistRaycastHittab[i + 1].transform.GetComponentInParent<Weakness>();
                            if (colliderAreWeakness != null && monsterTouch != colliderAreWeakness.m)
                                colliderAreWeakness = null;
                        }

                        lastMonsterTouch = monsterTouch;

                        // Player-tagged Living hits deal no damage and do not use up a pierce.
                        if (monsterTouch.transform.tag != "Player")
                        {
                            GiveDamage_ToLiving(monsterTouch, dammageDealt, impact_, colliderAreWeakness != null);
                            wp_base.isHitShoot = true;
                            nbrMaxShootperfored--;
                        }
                    }
                }
                else
                {
                    Prop prop = OrderByDistRaycastHittab[i].transform.GetComponent<Prop>();
                    if (prop != null)
                    {
                        prop.takeDamage(ray.direction.normalized * knockBackFactor, OrderByDistRaycastHittab[i].point, wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary);
                    }

                    //sert a stopper les penetration sur objet non monstre
                    if (OrderByDistRaycastHittab[i].transform != null)
                    {
                        var decal = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.BULLET_IMPACT, GFXManager.Instance.transform);
                        decal.transform.position = OrderByDistRaycastHittab[i].point;
                        decal.transform.LookAt(OrderByDistRaycastHittab[i].point + OrderByDistRaycastHittab[i].normal);
                        DurationLife duree = decal.AddComponent<DurationLife>();
                        duree.fDurationLife = 3;
                        GFXManager.Instance.AddImpactDecal(OrderByDistRaycastHittab[i].transform, OrderByDistRaycastHittab[i].point, OrderByDistRaycastHittab[i].point + OrderByDistRaycastHittab[i].normal);
                    }
                    // Any hit that is not a Living ends the walk. Setting i to Length stops the
                    // loop after this pass, though this hit's trail is still drawn below.
                    i = OrderByDistRaycastHittab.Length;
                }

                //init passifs par rapport aux type d'arme
                typeEffect = call_OnImpact(impact_);

                for (int j = 0; j < typeEffect.Length; j++)
                {
                    // The first entry is drawn even when it is None, which gives the default
                    // trail. Later entries are drawn only while they carry an effect, and the loop
                    // stops at the first None after index 0.
                    if ((j == 0 && typeEffect[j] == TypeEffect.None) || typeEffect[j] != TypeEffect.None)
                    {
                        //get le particulSystems
                        var particleSystems = bulletControler[(int)typeEffect[j]].GetComponentsInChildren<ParticleSystem>();
                        // Every trail is turned toward the nearest hit, while its lifetime below
                        // uses the distance to the current hit.
                        bulletControler[(int)typeEffect[j]].transform.LookAt(OrderByDistRaycastHittab[0].point);
                        //on set le bullet
                        foreach (var Childitem in particleSystems)
                        {
                            if (Childitem.name == "ps_bullet")
                            {
                                var main = Childitem.main;
                                // The trail lifetime is set so the particle stops at this hit,
                                // computed as distance divided by start speed.
                                main.startLifetime = (impact_.posInWorld - cannon[0].position).magnitude / main.startSpeed.constant;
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

        //arrête l'effet du chargement
        ParticleSystem[] particleChild = duringCharge.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem child in particleChild)
        {
            child.Stop();
            // Clear removes charge particles that are still alive, so none linger after the shot.
            child.Clear();
        }

        //arrête l'effet de Charged
        particleChild = holdCharge.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem child in particleChild)
        {
            child.Stop(true);
        }

        //play the onfire particle
        if (onFireParticulTab.Length > 0)
        {
            // Only the first particle object in onFireParticulTab is played.
            GFXManager.Instance.PlayParticleEmitter(onFireParticulTab[0]);
        }

        //minimum d'ammo
        if (AmmoPerMaxShoot * (fTimmerCharge / DurationCharge) < MinimumAmmoPerShoot)
        {
            // Charging already spent AmmoPerMaxShoot × ratio, so only the shortfall is taken here.
            // With 10 per full charge at 10% charge, 1 was spent, so a minimum of 3 takes 2 more.
            fActualAmmo -= MinimumAmmoPerShoot - AmmoPerMaxShoot * (fTimmerCharge / DurationCharge);
            if (fActualAmmo < 0)
            {
                fActualAmmo = 0;
            }
            // The ammo notification is posted only in this branch, with the ammo truncated to an
            // int.
            NotificationCenter.Instance.PostNotification(this, "OnFire", new object[] { (int)fActualAmmo, factualDeviation });
        }

        // Resets for the next charge: fFireTimer takes the fire-rate stat, then fTimmerCharge and
        // bCharged return to their starting values before base.OnEndFire runs.
        fFireTimer = wp_base.Player.CurrentStat.FireRate.Value;
        fTimmerCharge = 0;
        bCharged = false;
        GameManager.gm.PlayFeedback("wrgShot");
        base.OnEndFire();
    }
}
