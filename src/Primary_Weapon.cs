/*
 * Base behaviour for primary weapons. Init writes fire rate, reload time and damage into the
 * player's stat base, fills the magazine, and finds the root, attachment and numbered cannon
 * transforms by name. Update counts down the fire cooldown, eases spread back toward zero and
 * drives a running reload. A classic Fire spends one round, sets the cooldown from the player's
 * current FireRate, widens spread along an ease curve and moves to the next cannon. Reload_Begin
 * starts a timed reload that Reload_Gestion finishes by refilling the whole magazine; subclasses
 * override these steps.
 */
using System.Collections.Generic;
using Obtavik;
using UnityEngine;

public class Primary_Weapon : MonoBehaviour 
{
	protected GameObject[]				onFireParticulTab;

	protected	Transform[]				cannon;
	protected	Transform				posSecondary;
	protected	Transform				root;

	/// <summary>
	/// Shots needed to reach full spread. actualDevNbShot / MaxShotDev is the input to the ease
	/// curve.
	/// </summary>
	[SerializeField]
	protected	int						MaxShotDev = 1;

	/// <summary>
	/// Seconds for the shot counter to fall from MaxShotDev back to zero once the cooldown has
	/// ended.
	/// </summary>
	[SerializeField]
	protected	float					devTimeReturn = 1.0f;

	[SerializeField]
	protected	float					fireDelay;
	[SerializeField]
	protected	float					reloadingDelay;
	[SerializeField]
	protected	float					dammage;
	[SerializeField]
	protected	int						ammoPerMagazine;
	[SerializeField]
	protected	float					knockBackFactor;
	/// <summary>
	/// Spread at the top of the ease curve, used as degrees by the machine gun.
	/// </summary>
	[SerializeField]
	protected	float					maxDeviationRate;
	[SerializeField]
	protected	Ease.EASE_TYPE			EasDevType;

    /// <summary>
    /// Recent-shot counter, from 0 to MaxShotDev, which drives the spread.
    /// </summary>
    protected	float					actualDevNbShot = 0.0f;
    protected	float					factualDeviation = 0.0f;

	protected	float					fFireTimer;
	protected	float					fReloadingTimer;
	protected	float					fActualAmmo;

	public		Weapon_base				wp_base;
	public		Assets.ItemDictionary.TypePrimary_Weapon		type;
	protected	GameObject				EmiterImpact;
	protected	int						indiceCanon;

	protected	bool					isWeakHit;
	protected	bool					ClassicFire = true;
	protected	bool					isDeviationWp = true;

	public		bool	FireIsBegin;

	public float FireDelay		{get{return (fireDelay); }}
	public float ReloadingDelay	{get{return (reloadingDelay); }}
	public float Dammage		{get{return (dammage); }}
	public int AmmoPerMagazine	{get{return (ammoPerMagazine); }}
	public float FireTimer		{get{return (fFireTimer); }}
	public float ReloadingTimer	{get{return (fReloadingTimer); }}
	public float ActualAmmo		{get{return (fActualAmmo); }}
	public float ActualDeviation{get{return (factualDeviation); }}
	public float MaxDeviationRate	{get{return (maxDeviationRate); }}
	public Transform PosSecondary		{get{return (posSecondary); }}
	public Transform[] Cannon	{get{return (cannon); }}
	public Transform Root		{get{return (root); } set { root = value; } }

	public virtual void Init(Weapon_base _base)
	{
		wp_base = _base;
		// Fire and Reload_Begin read the player's CurrentStat rather than these fields.
		wp_base.Player.m_statBase.FireRate.Value = fireDelay;
		wp_base.Player.m_statBase.ReloadingTime.Value = reloadingDelay;
		wp_base.Player.m_statBase.DamagePrimary.Value = dammage;

		fFireTimer = 0.0f;
		fReloadingTimer = 0.0f;
		factualDeviation = 0.0f;

		fActualAmmo = ammoPerMagazine;

		root = FindChildByName("B_root", transform);
		posSecondary = FindChildByName("B_atch_mod", transform);

		List<Transform> lstCanon = new List<Transform>();
		Transform	canonTr = null;
		int		i = 0;

		// Cannons are found as B_canon_0, B_canon_1 and so on, stopping at the first missing
		// index; a gap in the numbering ends the search.
		while ((canonTr = FindChildByName("B_canon_" + i, transform)) != null)
		{
			lstCanon.Add(canonTr);
			++i;
		}

		if (lstCanon.Count > 0)
		{
			cannon = new Transform[lstCanon.Count];
			for (i = 0; i < cannon.Length; i++)
			{
				cannon[i] = lstCanon[i];
			}
		}

		if (cannon.Length > 0)
		{
			onFireParticulTab = new GameObject[cannon.Length];
			for (i = 0; i < cannon.Length; i++)
			{
				// One muzzle effect per cannon, at the same index, so indiceCanon selects both.
				onFireParticulTab[i] = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.CANON_SHOOT, cannon[i].transform);
			}
		}

		EmiterImpact = Instantiate(Resources.Load("FX_Weap/Impact/ImpactBullet")) as GameObject;
		EmiterImpact.transform.parent = transform;

		indiceCanon = 0;
		isWeakHit = false;
		FireIsBegin = false;
		actualDevNbShot = 0.0f;
		factualDeviation = 0.0f;

	}

	public virtual void Update()
	{
		if (fFireTimer > 0.0f)
		{
			fFireTimer -= Time.deltaTime;
		}

		// Spread recovers only after the cooldown ends. With MaxShotDev 5 and devTimeReturn 1, the
		// counter drops by 5 per second.
		if (isDeviationWp && actualDevNbShot > 0 && fFireTimer <= 0.0f)
		{
			actualDevNbShot -= (Time.deltaTime / devTimeReturn) * MaxShotDev;
			if (actualDevNbShot < 0)
			{
				actualDevNbShot = 0.0f;
			}

			// Deviation is recomputed only while positive, so it stays at zero once there.
			if (factualDeviation > 0.0f)
			{
				factualDeviation = Ease.Evaluate(EasDevType, actualDevNbShot / (float)MaxShotDev) * maxDeviationRate;
			}
		}

		if (fReloadingTimer > 0.0f)
		{
			Reload_Gestion();
		}
	}

	public virtual void Fire()
	{
		if (ClassicFire)
		{
			fFireTimer = wp_base.Player.CurrentStat.FireRate.Value;

			if (isDeviationWp)
			{
				// Each shot adds one to the counter, capped at MaxShotDev. Deviation is then
				// ease(counter / MaxShotDev) * maxDeviationRate, so the fifth of five shots gives
				// the full rate.
				if (actualDevNbShot < MaxShotDev)
				{
					actualDevNbShot += 1;
					if (actualDevNbShot > MaxShotDev)
					{
						actualDevNbShot = MaxShotDev;
					}
				}

				if (factualDeviation < maxDeviationRate)
				{
					factualDeviation = Ease.Evaluate(EasDevType, actualDevNbShot / (float)MaxShotDev) * maxDeviationRate;
				}
			}

			fActualAmmo -= 1;
			GFXManager.Instance.PlayParticleEmitter(onFireParticulTab[indiceCanon]);
			// Round-robin over cannons; with two cannons the order is 0, 1, 0.
			indiceCanon = (indiceCanon + 1) % onFireParticulTab.Length; 
		}

		PassifDelegateContainer	passif = PassifDelegateContainer.Instance;
		passif.OnActive_Action(passif.OnFire_Primary);

		// isWeakHit holds the flag from the last damage dealt; it is cleared after reporting so
		// the next shot starts fresh.
		if (wp_base.isHitShoot)
		{
			NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", isWeakHit);
		}
		isWeakHit = false;

	}

	/// <summary>
	/// The whole magazine is refilled at once when the timer runs out, and spread resets to zero.
	/// </summary>
	public virtual void Reload_Gestion()
	{
		fReloadingTimer -= Time.deltaTime;

		if (fReloadingTimer <= 0.0f)
		{
			fActualAmmo = ammoPerMagazine;
			NotificationCenter.Instance.PostNotification(this, "OnReloadFinished", new object[] { (int)ActualAmmo, this.AmmoPerMagazine });
			OnEndReloading();
			factualDeviation = 0.0f;
		}

	}

	public virtual void OnEndReloading()
	{ }

	public virtual void Reload_Begin()
	{
		Obtavik.GameManager.gm.PlayFeedback("defaultReload");

		// Duration comes from the player's current ReloadingTime. It is the value Update watches
		// to keep calling Reload_Gestion.
		fReloadingTimer = wp_base.Player.CurrentStat.ReloadingTime.Value;

		PassifDelegateContainer	passif = PassifDelegateContainer.Instance;
		passif.OnActive_Action(passif.OnRealoading);

		NotificationCenter.Instance.PostNotification(this, "OnReload", fReloadingTimer);
	}

	/// <summary>
	/// isScaleByTime is for beams called every frame. Damage and knockback are multiplied by
	/// deltaTime, so 50 damage over a 0.02 s frame deals 1. Either way, the hit is recorded on
	/// wp_base and the weak-part flag is kept for the notification.
	/// </summary>
	protected void GiveDamage_ToLiving(Living _liv, bool isScaleByTime, Impact_Info _info, bool isWeakness = false)
	{
		if (!isScaleByTime)
		{
			_liv.takeDamage(wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary, wp_base.Player, _info, isWeakness, true);
			_liv.AddForce(_info.direction * knockBackFactor, ForceMode.Impulse);
		}
		else
		{
			_liv.takeDamage(wp_base.Player.CurrentStat.FullComputeValue_DamagePrimary * Time.deltaTime, wp_base.Player, _info, isWeakness, true);
			_liv.AddForce(_info.direction * knockBackFactor * Time.deltaTime, ForceMode.Impulse);
		}

		isWeakHit = isWeakness;
		wp_base.isHitShoot = true;
	}

	/// <summary>
	/// Same as above, with a fixed damage amount instead of the player's primary damage stat.
	/// </summary>
	protected void GiveDamage_ToLiving(Living _liv, float dammage, Impact_Info _info, bool isWeakness = false)
	{
		_liv.takeDamage(dammage, wp_base.Player, _info, isWeakness, true);
		_liv.AddForce(_info.direction * knockBackFactor, ForceMode.Impulse);
		isWeakHit = isWeakness;
		wp_base.isHitShoot = true;
	}

	/// <summary>
	/// Returns the effects chosen by the impact passives for this hit. The first entry decides the
	/// trail when the rest are None.
	/// </summary>
	protected TypeEffect[] call_OnImpact(Impact_Info _info)
	{
		PassifDelegateContainer	passif = PassifDelegateContainer.Instance;
		return passif.OnActive_Action(passif.OnImpacte, _info);
	}

	/// <summary>
	/// Searches direct children first, then recurses depth-first through each child. It returns the
	/// first match, or null when none is found.
	/// </summary>
	Transform FindChildByName(string _name, Transform _tr)
	{
		Transform	retTr = null;
		
		if ((retTr = _tr.Find(_name)) != null)
		{
			return (retTr);
		}

		for (int i = 0; i < _tr.childCount; i++)
		{
            retTr = FindChildByName(_name, _tr.GetChild(i));
            if (retTr != null)
            {
                return (retTr);
            }
		}
		return (null);
	}

	/// <summary>
	/// Reports whether the last burst hit an enemy, then marks firing as ended.
	/// </summary>
	public virtual void OnEndFire()
	{
		if (wp_base.isHitShoot)
		{
			NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", isWeakHit);
		}
		FireIsBegin = false;
	}


	public virtual void OnBeginFire()
	{
		FireIsBegin = true;
	}


}
