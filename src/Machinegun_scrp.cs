/*
 * A hitscan automatic weapon. Init builds four trail emitters on the first cannon. Each Fire with
 * ammo left casts one ray from the camera, tilted at random within the current spread, and damages
 * a living target once or a prop with impact effects. It then asks impact passives which effects
 * apply and emits one tracer per effect from the current cannon. Finally it lets the base Fire
 * spend the round, set the cooldown, widen the spread and move to the next cannon.
 */
using UnityEngine;
using Obtavik;
using UnityEngine.AI;

public class Machinegun_scrp : Primary_Weapon 
{
	private GameObject[]		bulletControler;

	public override void Init(Weapon_base _base)
	{
		base.Init(_base);

		GFXManager gfx = GFXManager.Instance;

		bulletControler = new GameObject[4];
		bulletControler[0] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, cannon[0]);
		bulletControler[0].transform.localPosition = Vector3.zero;
		bulletControler[0].transform.localRotation = Quaternion.identity;

		bulletControler[1] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_BURN, cannon[0]);
		bulletControler[1].transform.localPosition = Vector3.zero;
		bulletControler[1].transform.localRotation = Quaternion.identity;

		bulletControler[2] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle, GFXManager.EmiterType.CANON_TRAIL_FROZEN, cannon[0]);
		bulletControler[2].transform.localPosition = Vector3.zero;
		bulletControler[2].transform.localRotation = Quaternion.identity;

		bulletControler[3] = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Machinegun, GFXManager.EmiterType.CANON_TRAIL_ELECTRIC, cannon[0]);
		bulletControler[3].transform.localPosition = Vector3.zero;
		bulletControler[3].transform.localRotation = Quaternion.identity;

		// With ClassicFire true, the base Fire handles ammo, cooldown, spread and cannon cycling.
		ClassicFire = true;
	}

	public override void Fire()
	{
		if (fActualAmmo > 0.0f)
		{
			TypeEffect[] lstEffects = new TypeEffect[1];
			lstEffects[0] = TypeEffect.None;

			Vector3 forward = Camera.main.transform.forward;
			// Spread forms a cone. The aim is tilted by up to factualDeviation degrees around the
			// camera's up axis, then that tilt is spun by a random whole-degree angle around the
			// forward axis. With a deviation of 3, shots land within 3 degrees of centre.
			float fDeviationAngle = Random.Range(-factualDeviation, factualDeviation);
			float	f360_perp_inAxe = Random.Range(0, 360);

			forward = Quaternion.AngleAxis(fDeviationAngle, Camera.main.transform.up) * forward;
			forward = Quaternion.AngleAxis(f360_perp_inAxe, Camera.main.transform.forward) * forward;


			RaycastHit		hit;
			Ray				ray = new Ray(Camera.main.transform.position, forward);

			// The long range acts as unlimited. Tracers and impact effects appear only when this
			// ray hits something.
			if (Physics.Raycast(ray, out hit, 100000.0f, wp_base.maskImpactable))
			{
				Living	liv = hit.transform.gameObject.GetComponent(typeof(Living)) as Living;
				Impact_Info info = new Impact_Info();

				info.impacted = hit.transform.gameObject;
				info.direction = ray.direction;
				info.posInWorld = hit.point;
				info.normal = hit.normal;

				Weakness weak = null;

				// A collider without Living may be a weak part, whose m is the Living that takes
				// the damage.
				if (liv == null)
				{
					weak = hit.transform.GetComponentInParent<Weakness>();
					if(weak != null)
						liv = weak.m;
				}

				if (liv != null)
				{
					if (liv.transform.tag != "Player")
					{
						// Full damage and knockback are applied once per shot, with no time
						// scaling.
						GiveDamage_ToLiving(liv, false, info, weak != null);
					}
				}
				else
				{
					Prop prop = hit.transform.GetComponent<Prop>();

					if (prop != null)
					{
						prop.takeDamage(ray.direction.normalized * knockBackFactor, 
										hit.point, wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary);
					}

					if (hit.transform != null)
					{
						// A fresh impact effect is made at each non-living hit, facing along the
						// surface normal, with a DurationLife of 3 s.
						GameObject go = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.BULLET_IMPACT, GFXManager.Instance.transform);
						go.transform.position = hit.point;
						go.transform.LookAt(hit.point + hit.normal);
						DurationLife reaper = go.AddComponent<DurationLife>();
						reaper.fDurationLife = 3.0f;
						GFXManager.Instance.AddImpactDecal(hit.transform, hit.point, hit.point + hit.normal);
					}
				}

				// Unlike the laser, passives are queried on every shot.
				lstEffects = call_OnImpact(info);

				for (int i = 0; i < lstEffects.Length; i++)
				{
					// The first entry is shown even if it is None (default tracer); later entries
					// are shown until the first None.
					if ((i == 0 && lstEffects[i] == TypeEffect.None) || lstEffects[i] != TypeEffect.None)
					{
						ParticleSystem[] lstPart = bulletControler[(int)lstEffects[i]].GetComponentsInChildren<ParticleSystem>();
						// The tracer is moved to the cannon in use, because the base Fire below
						// advances indiceCanon only after this.
						bulletControler[(int)lstEffects[i]].transform.position = cannon[indiceCanon].position;
						bulletControler[(int)lstEffects[i]].transform.LookAt(hit.point);
						foreach (ParticleSystem part in lstPart)
						{
							if (part.name == "ps_bullet")
							{
								ParticleSystem.MainModule main = part.main;
								// Lifetime is distance over start speed, so the single emitted
								// bullet particle ends at the hit point.
								main.startLifetime = new ParticleSystem.MinMaxCurve((hit.point - part.transform.position).magnitude / main.startSpeed.constant);
								part.Emit(1);
								break;
							}
						}
					}
					else
						break ;
				}
			}
			Obtavik.GameManager.gm.PlayFeedback("wmgShot");
			base.Fire();
		}
	}
}
