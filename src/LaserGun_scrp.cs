/*
 * A continuous-beam weapon. While Fire is being called, it casts from the camera to find the aim
 * point and sweeps a sphere from the first cannon toward that point. Props the sweep touches are
 * damaged directly, and living targets are gathered in hit_info_lst so each takes time-scaled
 * damage once per call. Ammo drains in proportion to frame time. Update turns off all beam visuals
 * when Fire1 is released or the player is occupied, and refills ammo after a delay that grows with
 * how empty the magazine is. Reload_Begin and Reload_Gestion replace the base timed reload with a
 * faster continuous refill.
 */
using System;
using System.Collections.Generic;
using Obtavik;
using UnityEngine;
using UnityEngine.AI;

public class LaserGun_scrp : Primary_Weapon 
{
    /// <summary>
    /// Ammo drained per second of firing. Fire subtracts it times deltaTime, so at 30 a 60-round
    /// magazine empties in two seconds.
    /// </summary>
    [SerializeField]
    private float	fSpeed_DownAmmo = 30.0f;

	/// <summary>
	/// Length of the camera aim ray, and the beam length when that ray hits nothing.
	/// </summary>
	[SerializeField]
	private float	maxDist			= 55.0f;

	/// <summary>
	/// Radius of the damage sweep. Start sets the rendered beam width to twice this, 0.4 by
	/// default.
	/// </summary>
	[SerializeField]
	private float	radiusLaser		= 0.2f;

	/// <summary>
	/// Longest wait before refilling starts. Fire scales it by the empty fraction of the magazine.
	/// </summary>
	[SerializeField]
	private float	durationBeforReload = 0.8f;

	/// <summary>
	/// Ammo restored per second by the automatic refill. Manual reload multiplies it by
	/// rateManualReaload, so the defaults give 100 per second.
	/// </summary>
	[SerializeField]
	private float	fSpeed_AutoReload = 20.0f;

	[SerializeField]
	private float		rateManualReaload = 5.0f;

	//Scroll des textures du laser
	[SerializeField]
	private float		XspeedScrollTex =	5.0f;

	[SerializeField]
	private float		YspeedScrollTex =	5.0f;

	private GameObject				gmObJLineR;
	private LineRenderer			renderLaser;
	/// <summary>
	/// Trail emitters for the default, burn, frozen and electric effects. Fire picks one by casting
	/// a TypeEffect to int, so the slot order must match those casts.
	/// </summary>
	private GameObject[]			bulletControler;
	private GameObject				impactLaser;
	/// <summary>
	/// Seconds left before refilling may start. Fire rewrites it every call, and it counts down
	/// only while Fire1 is not held or during a manual reload.
	/// </summary>
	private	float					timerBeforAutoReload;
	/// <summary>
	/// Throttle so impact passives are queried at most once per 0.1 s, not on every frame of the
	/// beam.
	/// </summary>
	private float					fTimerCallPassif;
	/// <summary>
	/// Accumulated texture offset. It keeps growing for as long as the beam is drawn.
	/// </summary>
	private Vector2					offestTex = new Vector2();
	/// <summary>
	/// Living targets found by one Fire call. It is cleared at the end of that call, so a target
	/// touched by several colliders still takes damage once.
	/// </summary>
	private List<Hit_Info>			hit_info_lst;
	private Animator				annie;
	/// <summary>
	/// One target, plus whether any collider that led to it carried a Weakness component.
	/// </summary>
	public struct Hit_Info
	{
		public Impact_Info	info;
		public bool			isWeakness;
	}

	/// <summary>
	/// Start reads cannon[0], which Primary_Weapon.Init fills, so Init must have run first. Both
	/// beam ends start at the muzzle, so nothing shows until Fire sets the far end.
	/// </summary>
	public void Start()
	{
		renderLaser = GetComponent<LineRenderer>();
		renderLaser.positionCount = 2;
		renderLaser.SetPosition(0, cannon[0].position);
		renderLaser.SetPosition(1, cannon[0].position);

		float tickness = radiusLaser * 2.0f;
		renderLaser.startWidth = tickness;
		renderLaser.endWidth = tickness;

		GFXManager gfx = GFXManager.Instance;

		// Each trail is parented to the first cannon with a zeroed local transform, so it sits on
		// the muzzle and follows it.
		bulletControler = new GameObject[4];
		bulletControler[0] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.LaserGun, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, cannon[0]);
		bulletControler[0].transform.localPosition = Vector3.zero;
		bulletControler[0].transform.localRotation = Quaternion.identity;

		bulletControler[1] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.LaserGun, GFXManager.EmiterType.CANON_TRAIL_BURN, cannon[0]);
		bulletControler[1].transform.localPosition = Vector3.zero;
		bulletControler[1].transform.localRotation = Quaternion.identity;

		bulletControler[2] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.LaserGun, GFXManager.EmiterType.CANON_TRAIL_FROZEN, cannon[0]);
		bulletControler[2].transform.localPosition = Vector3.zero;
		bulletControler[2].transform.localRotation = Quaternion.identity;

		bulletControler[3] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.LaserGun, GFXManager.EmiterType.CANON_TRAIL_ELECTRIC, cannon[0]);
		bulletControler[3].transform.localPosition = Vector3.zero;
		bulletControler[3].transform.localRotation = Quaternion.identity;

		// The impact effect stays hidden until Fire places it at the beam's end.
		impactLaser = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.LaserGun, GFXManager.EmiterType.CANON_IMPACT, cannon[0]);
		if (impactLaser != null)
		{
			impactLaser.SetActive(false);
		}

		timerBeforAutoReload = 0.0f;
		// With ClassicFire false, the base Fire skips the cooldown, the per-round ammo cost, the
		// spread and the muzzle flash; this class drains ammo itself.
		ClassicFire = false;
		hit_info_lst = new List<Hit_Info>();

		annie = GetComponentInChildren<Animator>();
	}

    public override void Update()
    {
		// Releasing the button, or the player becoming occupied, stops the sparkle in each trail
		// and hides the beam, the impact effect and the muzzle effects.
		if (Input.GetButtonUp("Fire1") || ((Player_Move)wp_base.Player).IsOccuped())
		{
			for (int i = 0; i < bulletControler.Length; i++)
			{
				if (bulletControler[i] != null)
				{
					ParticleSystem[] lstPart = bulletControler[i].GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem part in lstPart)
					{
						if (part.name == "ps_laserSparkle")
						{
							part.Stop();
							break;
						}
					}
				}
		   }

			if (renderLaser != null)
			{
				renderLaser.enabled = false;
			}

			if (impactLaser != null)
			{
				impactLaser.SetActive(false);
			}

			for (int i = 0; i < onFireParticulTab.Length; i++)
			{
				onFireParticulTab[i].SetActive(false);
			}
		}

		// Refill runs only while the button is up. First the delay is counted down, then
		// fSpeed_AutoReload * deltaTime is added, capped at the magazine size. For example, 20 per
		// second over a 0.016 s frame adds 0.32.
		if (!Input.GetButton("Fire1"))
		{
			if (timerBeforAutoReload > 0.0f)
			{
				timerBeforAutoReload -= Time.deltaTime;
			}
			else if (fActualAmmo < ammoPerMagazine && fReloadingTimer <= 0.0f)
			{
				fActualAmmo += fSpeed_AutoReload * Time.deltaTime;
				if (fActualAmmo > ammoPerMagazine)
				{
					fActualAmmo = ammoPerMagazine;
				}
				// Listeners get the ammo truncated to int on every refill frame, not only when the
				// magazine is full.
				NotificationCenter.Instance.PostNotification(this, "OnReloadFinished", new object[] { (int)ActualAmmo, this.AmmoPerMagazine });
			}

			if (annie != null && annie.GetBool("OnFire"))
				annie.SetBool("OnFire", false);
		}

		if (fTimerCallPassif > 0.0f)
		{
			fTimerCallPassif -= Time.deltaTime;
		}

		// The base handles the fire cooldown and deviation recovery, and calls Reload_Gestion
		// while fReloadingTimer is positive.
		base.Update();
	}

	/// <summary>
	/// Replaces the base countdown. It waits out the remaining delay, then refills at
	/// fSpeed_AutoReload * rateManualReaload per second. fReloadingTimer returns to 0 only once the
	/// magazine is full, so base.Update keeps calling this until then.
	/// </summary>
	public override void Reload_Gestion()
	{
		if (timerBeforAutoReload > 0.0f)
		{
			timerBeforAutoReload -= Time.deltaTime;
		}
		else if (fActualAmmo < ammoPerMagazine)
		{
			fActualAmmo += fSpeed_AutoReload * Time.deltaTime * rateManualReaload;
			if (fActualAmmo >= ammoPerMagazine)
			{
				fActualAmmo = ammoPerMagazine;
				fReloadingTimer = 0.0f;
			}
			NotificationCenter.Instance.PostNotification(this, "OnReloadFinished", new object[] { (int)ActualAmmo, this.AmmoPerMagazine });
		}
	}

    public override void Reload_Begin()
    {
        // Expected reload duration is the remaining delay plus missing ammo over the manual rate.
        // Example: 0.2 s left, 10 of 60 rounds, 20*5 = 100 per second gives 0.2 + 50/100 = 0.7 s.
        float manReloadTime = timerBeforAutoReload + (AmmoPerMagazine - fActualAmmo) / (fSpeed_AutoReload * rateManualReaload);
        // Any positive value works here: it only makes base.Update start calling Reload_Gestion.
        // Unlike the base reload, no reload sound is played.
        fReloadingTimer = 0.1f;

        PassifDelegateContainer passif = PassifDelegateContainer.Instance;
        passif.OnActive_Action(passif.OnRealoading);

        NotificationCenter.Instance.PostNotification(this, "OnReload", manReloadTime);

        // Same visual shutdown as on button release, so the beam disappears while reloading.
        for (int i = 0; i < bulletControler.Length; i++)
        {
            if (bulletControler[i] != null)
            {
                ParticleSystem[] lstPart = bulletControler[i].GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem part in lstPart)
                {
                    if (part.name == "ps_laserSparkle")
                    {
                        part.Stop();
                        break;
                    }
                }
            }
        }

        if (renderLaser != null)
        {
            renderLaser.enabled = false;
        }

        if (impactLaser != null)
        {
            impactLaser.SetActive(false);
        }

        for (int i = 0; i < onFireParticulTab.Length; i++)
        {
            onFireParticulTab[i].SetActive(false);
        }

        if (annie != null && annie.GetBool("OnFire"))
            annie.SetBool("OnFire", false);
    }

    /// <summary>
    /// Damage, knockback and ammo drain are all multiplied by Time.deltaTime, so calling this once
    /// per frame gives per-second rates.
    /// </summary>
    public override void Fire()
	{
		if (fActualAmmo > 0.0f)
		{
			TypeEffect[] lstEffects = new TypeEffect[1];
			lstEffects[0] = TypeEffect.None;
			RaycastHit hit;
			Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

            float distanceToAction = maxDist;

			RaycastHit[] hitCollider;

            // The camera ray picks the aim point. The beam is then aimed from the cannon at that
            // point and shortened by 0.9 radius, so the sweep stops just short of the surface. For
            // example, a hit 20 m from the cannon with radius 0.2 gives a 19.82 m sweep.
            if (Physics.Raycast(ray, out hit, maxDist))
			{
                ray.direction = (hit.point - cannon[0].transform.position).normalized;

                distanceToAction = (hit.point - cannon[0].transform.position).magnitude - radiusLaser * 0.9f;

                renderLaser.SetPosition(1, hit.point);

                if (impactLaser != null)
                {
                    impactLaser.transform.position = hit.point;
                    if (impactLaser != null && !impactLaser.activeSelf)
                    {
                        impactLaser.SetActive(true);
                        GFXManager.Instance.PlayParticleEmitter(impactLaser);
                    }
                }
			}
			else
			{
				// On a miss, the beam end and impact effect sit maxDist along the camera ray. The
				// ray's origin is still the camera at this point.
				if (impactLaser != null)
				{
					impactLaser.transform.position = ray.origin + ray.direction * distanceToAction;
					if (impactLaser != null && !impactLaser.activeSelf)
					{
						impactLaser.SetActive(true);
						GFXManager.Instance.PlayParticleEmitter(impactLaser);
					}
				}
				renderLaser.SetPosition(1, ray.origin + ray.direction * distanceToAction);
			}


            // The origin moves to the cannon only after both end points are known.
            ray.origin = cannon[0].transform.position;
            renderLaser.SetPosition(0, ray.origin);


            // SphereCastAll returns every matching collider along the path, so the beam passes
            // through targets instead of stopping at the first one.
            hitCollider = Physics.SphereCastAll(ray, radiusLaser,
                                                distanceToAction, wp_base.maskImpactable);

			Impact_Info info = new Impact_Info();
			info.direction = ray.direction;

			foreach (RaycastHit currentHit in hitCollider)
			{
				Living liv = currentHit.transform.gameObject.GetComponent(typeof(Living)) as Living;
				

				info.impacted = currentHit.transform.gameObject;
				info.posInWorld = currentHit.point;
				info.normal = currentHit.normal;

				Weakness weak = null;

				// A collider without Living may belong to a part with a Weakness component, whose
				// m is the Living that takes the damage.
				if (liv == null)
				{
					weak = currentHit.transform.GetComponentInParent<Weakness>();
					if(weak != null)
						liv = weak.m;
				}

				if(liv != null)
				{
					info.impacted = liv.gameObject;

                    // The player is never added. A target already in the list is not added again.
                    if (liv.transform.tag != "Player")
                    {
                        Hit_Info	knownHit = hit_info_lst.Find(
							delegate (Hit_Info entry)
							{
								return (entry.info.impacted == liv.gameObject);
							});

						if (knownHit.info.impacted == null || hit_info_lst.Count == 0)
						{
							hit_info_lst.Add(
								new Hit_Info {
									info = info, isWeakness = (weak != null)
								}
							);
						}
						else
						{
							// If a later collider of a known target is a weak part, the flag is
							// raised. Hit_Info is a struct, so the changed copy must be written
							// back by index.
							if (knownHit.isWeakness == false && weak != null)
							{
								int knownIdx = hit_info_lst.IndexOf(knownHit);
								knownHit.isWeakness = true;
								if (knownIdx >= 0)
									hit_info_lst[knownIdx] = knownHit;
							}
						}
					}
				}
                else
                {
					// Colliders that are not living are handled at once: props take time-scaled
					// damage and knockback, and a decal is placed at the contact point.
					Prop prop = currentHit.transform.GetComponent<Prop>();

					if (prop != null)
					{
						prop.takeDamage(ray.direction.normalized * knockBackFactor,
										currentHit.point, wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary * Time.deltaTime);
					}
					if (currentHit.transform != null)
					{
						GFXManager.Instance.AddImpactDecal(currentHit.transform, currentHit.point, currentHit.point + currentHit.normal);
					}

				}

				// Only every 0.1 s are passives asked for effects and the trail sparkle reset.
				// Between those calls, lstEffects keeps its single None entry.
				if (fTimerCallPassif <= 0.0f)
				{
					lstEffects = call_OnImpact(info);

					for (int i = 0; i < bulletControler.Length; i++)
					{
						if (bulletControler[i] != null)
						{
							ParticleSystem[] lstPart = bulletControler[i].GetComponentsInChildren<ParticleSystem>();
							foreach (ParticleSystem part in lstPart)
							{
								if (part.name == "ps_laserSparkle")
								{
									part.Stop(true);
									break;
								}
							}
						}
					}
					fTimerCallPassif = 0.1f;
				}
			}

			// Each gathered target takes damage once, scaled by deltaTime. The call also records
			// the hit and whether it was on a weak part.
			foreach (Hit_Info hitStruct in hit_info_lst)
			{
				Living liv = hitStruct.info.impacted.GetComponent<Living>();
				GiveDamage_ToLiving(liv, true, hitStruct.info, hitStruct.isWeakness);

			}

			for (int i = 0; i < lstEffects.Length; i++)
			{
				// The first entry is shown even when it is None, which gives the default trail.
				// Later entries are shown until the first None; for example [Burn, None, Frozen]
				// shows only the burn trail.
				if ((i == 0 && lstEffects[i] == TypeEffect.None) || lstEffects[i] != TypeEffect.None)
				{
					if (bulletControler[(int)lstEffects[i]] != null)
					{
						bulletControler[(int)lstEffects[i]].SetActive(true);
						ParticleSystem[] lstPart = bulletControler[(int)lstEffects[i]].GetComponentsInChildren<ParticleSystem>();

						// The trail points at the first sweep hit, else at the aim hit, else at
						// the beam's far end.
						if (hitCollider.Length > 0)
							bulletControler[(int)lstEffects[i]].transform.LookAt(hitCollider[0].point);
                        else if (hit.collider != null)
                        {
                            bulletControler[(int)lstEffects[i]].transform.LookAt(hit.point);
                        }
                        else
                        {
                            bulletControler[(int)lstEffects[i]].transform.LookAt(ray.origin + ray.direction * distanceToAction);
                        }
						foreach (ParticleSystem part in lstPart)
						{
							if (part.name == "ps_laserSparkle")
							{
								part.gameObject.SetActive(true);
								ParticleSystem.MainModule main = part.main;
								if (hit.collider != null)
								{
									// Particle lifetime is distance over speed, so sparkles die at
									// the impact point. For example, 20 m at speed 40 gives 0.5 s.
									main.startLifetime = new ParticleSystem.MinMaxCurve((hit.point - cannon[0].position).magnitude / main.startSpeed.constant);
								}
								part.Play();
								break;
							}
						}
					}
				}
				else
					break;
			}

			if (wp_base.isHitShoot)
			{
				NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", isWeakHit);
			}
			// Ammo can go slightly negative here. The next call's ammo check then stops the beam
			// until refill.
			fActualAmmo -= Time.deltaTime * fSpeed_DownAmmo;
			if (fActualAmmo <= 0.0f)
			{
				renderLaser.enabled = false;
			}
			else
			{
				renderLaser.enabled = true;
			}

			// Muzzle effects are started only when the first one is inactive, so they are not
			// restarted every frame.
			if (onFireParticulTab[0] != null && !onFireParticulTab[0].activeSelf)
			{
				for (int i = 0; i < onFireParticulTab.Length; i++)
				{
					onFireParticulTab[i].SetActive(true);
					GFXManager.Instance.PlayParticleEmitter(onFireParticulTab[i]);
				}
			}

			PassifDelegateContainer passif = PassifDelegateContainer.Instance;
			passif.OnActive_Action(passif.OnFire_Primary);

			// An emptier magazine waits longer before refilling: delay times the empty fraction.
			// With 45 of 60 rounds and 0.8 s, that is 0.8 * 0.25 = 0.2 s; a full magazine waits 0.
			timerBeforAutoReload = durationBeforReload * (1.0f - (fActualAmmo / ammoPerMagazine));
			if (annie != null && !annie.GetBool("OnFire"))
				annie.SetBool("OnFire", true);

			ScrollTexLaser();

			if (hit_info_lst.Count > 0)
			{
				hit_info_lst.Clear();
			}
		}
	}


	/// <summary>
	/// Moves the beam texture left by XspeedScrollTex and up by YspeedScrollTex per second, so the
	/// beam appears to flow.
	/// </summary>
	void ScrollTexLaser()
	{
		offestTex += new Vector2(-XspeedScrollTex * Time.deltaTime, YspeedScrollTex * Time.deltaTime);
		renderLaser.material.SetTextureOffset("_MainTex", offestTex);
	}
}
