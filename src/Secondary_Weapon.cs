/*
 * Base behaviour for a secondary weapon mounted on a Weapon_base. Init must run first: it writes
 * cooldown and damage into the owner's base stats, finds the B_atch_weap and B_canon_N children,
 * creates one fire particle per cannon and caches every child material. Fire sets the cooldown
 * from the owner's current stat and notifies listeners; Update counts it down, posts OnModuleReady
 * on reaching zero, and fades the emissive color toward black while cooling and back to
 * emissiveColor when ready.
 */
using UnityEngine;

public class Secondary_Weapon : MonoBehaviour {

	#region Secondary weapon GFX
	[SerializeField]protected GameObject onFireParticule;
	/// <summary>
	/// One particle object per cannon, built in Init only when a prefab and cannons exist; stays
	/// null otherwise, which Fire checks before playing them.
	/// </summary>
	protected GameObject[] onFireParticulTab;
	#endregion

	#region Inspector
	/// <summary>
	/// Stays null when no B_canon_0 child is found, and then no fire particles are created.
	/// </summary>
	protected Transform[] cannon;		// Emplacement des cannon dans l'asset du weapon
	protected Transform atach_weapon;	// Emplacement ori

	[SerializeField]
	protected float dammage;			// Damage made by secondary weapon

	[SerializeField]
	protected float cooldown;			// Cooldown delay between 2 use
	/// <summary>
	/// Counted down in Update; zero or below means ready, and Weapon_base only calls Fire in that
	/// state.
	/// </summary>
	protected float coolDownTimer;		// Timer to wait before using

	public Weapon_base wp_base;			// Owning Weapon_base

	/// <summary>
	/// Glow color at full readiness; Weapon_base overwrites it with the primary weapon's emission
	/// color after Init.
	/// </summary>
	public Color emissiveColor = Color.black;
	#endregion


	#region Color Mat
	/// <summary>
	/// Blend factor from black (0) to emissiveColor (1); Update moves it by 5 per second, so a full
	/// fade takes 0.2 s, and Color.Lerp clamps any overshoot past 0 or 1.
	/// </summary>
	float indiceColor;
	/// <summary>
	/// Materials of each MeshRenderer under this object, cached in Init so Update can recolor them
	/// every frame without searching again.
	/// </summary>
	Material[][] m_mat;
	#endregion
	#region Private members

	Animator anni;

	#endregion


	public Assets.ItemDictionary.TypeSecondary_Weapon type;

	#region Accessors
	public float Dammage
	{
		get{return dammage;}
	}

	public float Cooldown
	{
		get{return cooldown;}
	}

	public float CoolDownTimer
	{
		get{return coolDownTimer;}
	}

	public Transform Atach_weapon
	{
		get{return atach_weapon;}
		set{atach_weapon = value;}
	}

	public Transform[] Cannon
	{
		get{return cannon;}
	}
	#endregion


	#region Unity methods
	public virtual void Start () {

	}
	#endregion

	/// <summary>
	/// Define stats for this secondary weapon.
	/// </summary>
	public virtual void Init(Weapon_base _base)
	{
		// The owner must already have its Player set, since the stat writes below go through it;
		// Weapon_base.Init assigns player before calling this.
		wp_base = _base;
		// Stats
		wp_base.Player.m_statBase.CooldownSecondaryTime.Value = cooldown ;
		wp_base.Player.m_statBase.DamageSecondary.Value = dammage ;

		// Timers
		coolDownTimer =  0.0f;

		// atach point
		atach_weapon = FindChildByName("B_atch_weap", transform);

		// cannon search (X canon) with "B_canon" as naming convention
		var lstCanon = new System.Collections.Generic.List<Transform>();
		Transform current;
		int i = 0;
		// Probes B_canon_0, B_canon_1 and so on, stopping at the first missing index, so children
		// numbered 0, 1 and 3 yield only two cannons.
		while((current = FindChildByName("B_canon_" + i,transform)) != null)
		{
			lstCanon.Add(current);
			++i;
		}

		// With no cannons found, cannon keeps its previous value, null on the first Init.
		if(lstCanon.Count > 0)
		{
			cannon = new Transform[lstCanon.Count];
			for(int j = 0 ; j < cannon.Length; ++j)
				cannon[j] = lstCanon[j];
		}

		if(onFireParticule != null && cannon != null && cannon.Length > 0)
		{
			onFireParticulTab = new GameObject[cannon.Length];
			for(int j = 0; j < cannon.Length; ++j)
				onFireParticulTab[j] = GFXManager.Instance.InitParticleObject(type, GFXManager.EmiterType.CANON_SHOOT, cannon[j].transform);
		}

		// m_mat[e] holds the materials of the e-th renderer found, so its length matches the
		// renderer count.
		MeshRenderer[] meshtab = GetComponentsInChildren<MeshRenderer>();
		m_mat = new Material[meshtab.Length][];
		for(int e = 0 ; e < m_mat.Length ; ++e)
			m_mat[e] = meshtab[e].materials;

		// Starting at 0 with the timer at 0 makes the weapon fade up to full glow over its first
		// 0.2 s.
		indiceColor = 0f;
		// Optional animator; Fire triggers it only when one exists.
		anni = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Handle cooldown and the emissive glow of the weapon.
	/// </summary>
	public virtual void Update()
	{
		// Handle cooldown
		if(coolDownTimer > 0)
		{
			// While cooling, fade toward black; at 60 fps each frame subtracts about 0.083 from
			// the factor.
			if(indiceColor>0.0f )
			{
				indiceColor-=(Time.deltaTime*5);
				
				Color finalColor = Color.Lerp(Color.black,emissiveColor,indiceColor);
				for(int e = 0 ; e < m_mat.Length; e++)
					foreach(Material mat in m_mat[e])
						mat.SetColor("_EmissionColor", finalColor);
			}
			coolDownTimer -= Time.deltaTime;

			// Posted once, on the frame the timer crosses zero; it may end slightly negative,
			// which still counts as ready.
			if(coolDownTimer <= 0.0f)
			{
				NotificationCenter.Instance.PostNotification(this, "OnModuleReady");
			}
		}
		else
		{
			// Ready state: raise the glow back toward emissiveColor.
			if(indiceColor<1.0f)
			{
				indiceColor+=(Time.deltaTime*5);
				
				Color finalColor = Color.Lerp(Color.black,emissiveColor,indiceColor);
				for(int e = 0 ; e < m_mat.Length; e++)
					foreach(Material mat in m_mat[e])
						mat.SetColor("_EmissionColor", finalColor);
			}
		}
	}

	/// <summary>
	/// Fire and initiate cooldown timer
	/// </summary>
	public virtual void Fire() 
	{
		// Cooldown comes from the owner's current stat, not the inspector field, so changes to the
		// current CooldownSecondaryTime apply from the next shot.
		coolDownTimer = wp_base.Player.CurrentStat.CooldownSecondaryTime.Value;
		if(onFireParticulTab != null)
		{
			for(int i = 0; i < onFireParticulTab.Length; ++i)
				GFXManager.Instance.PlayParticleEmitter(onFireParticulTab[i]);
		}

		// Passifs
		var pDC = PassifDelegateContainer.Instance;
		// Runs whatever actions are registered under OnFire_Secondary on the passif container.
		pDC.OnActive_Action(pDC.OnFire_Secondary);

		// Listeners receive the full cooldown length just set, for example to drive a reload
		// display.
		NotificationCenter.Instance.PostNotification(this, "OnReloadModule", coolDownTimer);
		if(anni != null) anni.SetTrigger("Fire");
	}

	/// <summary>
	/// With isScaleByTime, damage is multiplied by Time.deltaTime so continuous contact deals the
	/// stat value per second; 40 damage at 50 fps gives 0.8 per frame.
	/// </summary>
	public void GiveDamage_ToLiving(Living _liv, bool isScaleByTime, Impact_Info _info, bool isBleed = true)
	{
		if(!isScaleByTime)
			_liv.takeDamage(wp_base.Player.CurrentStat.FullComputeValue_DamageSecondary, wp_base.Player, null, false, isBleed);
		else
			_liv.takeDamage(wp_base.Player.CurrentStat.FullComputeValue_DamageSecondary * Time.deltaTime, wp_base.Player, null, false, isBleed);
		
		// Marks the owner's current shot as a hit; Weapon_base clears this flag at the start of
		// each Update.
		wp_base.isHitShoot = true;
	}


	/// <summary>
	/// Depth-first search: tries Find on the direct children, then recurses into each child in
	/// order, returning the first match or null.
	/// </summary>
	private Transform FindChildByName(string _name, Transform _tr)
	{
		Transform _result = null;
		if((_result = _tr.Find(_name)) != null)
		{
			return _result;
		}
		for(int i = 0; i < _tr.childCount; i++)
		{
			_result = FindChildByName(_name, _tr.GetChild(i));
			if(_result != null)
			{
				return _result;	
			}
		}
		return null;
	}


	
}
