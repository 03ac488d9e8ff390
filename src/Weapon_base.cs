/*
 * Owns the player's primary and secondary weapons and turns input into their actions. Init loads
 * both prefabs from Resources by the GameManager names (with defaults), initializes each with this
 * base, parents them under the camera, copies the primary's emission color to the secondary,
 * announces the starting ammo and builds the impact layer mask. Each Update clears isHitShoot,
 * then handles Fire1 for primary fire and reload, Fire2 for the secondary and Reload for manual
 * reloads, while B places a debug blood decal.
 */
using UnityEngine;

public class Weapon_base : MonoBehaviour {

	#region Weapon's part
	/// <summary>
	/// Primary Weapon, component placed on root asset.
	/// </summary>
	Primary_Weapon p_weapon;
	/// <summary>
	/// Layer mask of Monster, Ground, Wall, Default, Props and Weakness, filled at the end of Init.
	/// </summary>
	public int maskImpactable;

	/// <summary>
	/// Secondary_Weapon, component placed on a child (generally at the atach point in the mounting asset.
	/// </summary>
	Secondary_Weapon s_weapon;

	/// <summary>
	/// Primary weapon accessor
	/// </summary>	
	public Primary_Weapon Primary_weap
	{
		get{return p_weapon;}
	}

	/// <summary>
	/// Secondary weapon accessor
	/// </summary>
	public Secondary_Weapon Secondary_weap 
	{
		get{return s_weapon;}
	}
	#endregion
	/// <summary>
	/// State of the primary weapon, true if the current shot hit something.
	/// </summary>
	public bool isHitShoot;

	/// <summary>
	/// Set by Init or, if still null, looked up in a parent by Update; Secondary_Weapon reads its
	/// stats through Player.
	/// </summary>
	Living player;
	public Living Player
	{
		get{return player;}
	}


    #region private Methods
    void Start () {
	}
    #endregion

    /// <summary>
    /// Initialize Weapon_base
    /// </summary>
    public void Init(Player_Move _player)
	{
		// Weapons assets load
		player = _player;
		// Names are Resources paths under Primary/ and Secondary/; null names fall back to
		// AssaultRifle and RocketLauncher.
		string primary = Obtavik.GameManager.primary;
		string secondary = Obtavik.GameManager.secondary;

		if(primary == null) primary = "AssaultRifle";
		if(secondary == null) secondary = "RocketLauncher";
		GameObject pObj =  Instantiate(Resources.Load("Primary/" + primary)) as GameObject;
		GameObject sObj = Instantiate(Resources.Load("Secondary/" + secondary)) as GameObject;

		p_weapon = pObj.GetComponent<Primary_Weapon>();

		// The secondary component may sit on a child of its prefab, hence the search in children.
		s_weapon = sObj.GetComponentInChildren<Secondary_Weapon>();

		// Each weapon's Init reads Player through this base, so player has to be assigned before
		// these calls.
		if(p_weapon != null)
		p_weapon.Init( this );
		
		if(s_weapon != null)
		s_weapon.Init( this );
		
		// Runs after both Inits because it uses Atach_weapon, which Secondary_Weapon.Init locates.
		setCoordsWeapon();
		
		// Retrive emissive color on second weapon.
		var mrS = s_weapon.GetComponentInChildren<MeshRenderer>();
		// The secondary takes the emission color from the shared material of the primary's first
		// renderer.
		if(mrS != null)
		{
		    var mrP = p_weapon.GetComponentInChildren<MeshRenderer>();
		    if(mrP != null)
                s_weapon.emissiveColor = mrP.sharedMaterial.GetColor("_EmissionColor");
		}

		// Lets listeners show the starting ammo as the current count (cast to int) and the
		// magazine size.
		NotificationCenter.Instance.PostNotification(this, "OnReloadFinished", new object[]{ (int)p_weapon.ActualAmmo, p_weapon.AmmoPerMagazine } );

        string[] tab_mask = new string[]{"Monster", "Ground", "Wall","Default", "Props", "Weakness"};
		maskImpactable = LayerMask.GetMask(tab_mask);
		GFXManager.Instance.InitDecalSystem(p_weapon.type);
		
	}

	#region Unity runtime
	/// <summary>
	/// isHitShoot is cleared first so it only reflects hits flagged during this frame.
	/// </summary>
	void Update () {
		// flag init
		isHitShoot = false;

		// Get player if null
		if(player == null)
			player = this.gameObject.GetComponentInParent<Living>();

		// Without a Living parent, no input is handled this frame.
		if(player == null)
			return;

		// IsOccuped on this Player_Move gates the fire, secondary and reload actions below.
		Player_Move pM = player as Player_Move;

		/// input checks and fire if ok.
	    if( Input.GetButton("Fire1") && p_weapon != null && p_weapon.FireTimer <= 0.0f && p_weapon.ReloadingTimer <= 0.0f && !pM.IsOccuped())
        {
			// OnBeginFire runs once per trigger hold; FireIsBegin stays true until OnEndFire.
			if(p_weapon.FireIsBegin == false)
				p_weapon.OnBeginFire();

			p_weapon.Fire();
			NotificationCenter.Instance.PostNotification(this, "OnFire", new object[]{ (int)p_weapon.ActualAmmo, p_weapon.ActualDeviation } );
			// Weapons other than SemiAutoRifle end the fire sequence and start reloading as soon
			// as the magazine empties; SemiAutoRifle waits for the button release below.
			if(p_weapon.ActualAmmo <=0 && p_weapon.type != Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle)
				{
					if(p_weapon.FireIsBegin)
						p_weapon.OnEndFire();
					p_weapon.Reload_Begin();
				}
        }
		// Holding fire while occupied ends any fire sequence already under way.
		if(Input.GetButton("Fire1") && pM.IsOccuped() && p_weapon.FireIsBegin) {
			p_weapon.OnEndFire();
		}
		// On release, close the fire sequence and reload an empty SemiAutoRifle; skipped while the
		// fire or reload timer is still running.
		if(Input.GetButtonUp("Fire1") && p_weapon != null && p_weapon.FireTimer <= 0.0f&& p_weapon.ReloadingTimer <= 0.0f)
		{
			if(p_weapon.FireIsBegin)
				p_weapon.OnEndFire();
			if(p_weapon.ActualAmmo <=0  && p_weapon.type == Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle)
				p_weapon.Reload_Begin();
		}

		/// Secondary weapon GFX and trigger pull
		if(Input.GetButton("Fire2") && s_weapon != null  && !pM.IsOccuped() && s_weapon.CoolDownTimer <= 0.0f)
		{
			// Reached only once the secondary's cooldown is at zero or below and the player isn't
			// occupied.
			s_weapon.Fire();
			// If the primary is mid-reload, Reload_Begin is called again right after the secondary
			// shot.
			if(p_weapon.ReloadingTimer > 0)
				p_weapon.Reload_Begin();
		}

		/// Reloading
		if(Input.GetButton("Reload") && p_weapon != null && p_weapon.ActualAmmo != p_weapon.AmmoPerMagazine && p_weapon.ReloadingTimer <= 0.0f && !pM.IsOccuped())
		{
			// Manual reload only when the magazine isn't full and no reload is already running.
			p_weapon.Reload_Begin();
		}
		if(Input.GetKeyDown(KeyCode.B))
		{
			// Debug key B: a ray from the main camera places a blood decal at the point it hits.
			Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
			RaycastHit r;
			Physics.Raycast(ray, out r);
			GFXManager.Instance.AddBloodDecal(r.transform, r.point, r.normal);
		}
	}
	#endregion
    /// <summary>
    /// Places the weapons under the camera and aligns them.
    /// </summary>
    void setCoordsWeapon()
	{
		// Acts only when a Camera is on this object or a parent; otherwise the weapons keep their
		// spawn placement.
		Camera weaponCam = GetComponentInParent<Camera>();
		if(weaponCam != null)
		{
			// fist
			p_weapon.gameObject.transform.parent = this.transform;
			// The secondary is parented to the primary's PosSecondary slot, so it moves with the
			// primary.
			s_weapon.gameObject.transform.parent = p_weapon.PosSecondary;

			p_weapon.transform.position = this.transform.position;
			p_weapon.transform.rotation = this.transform.rotation;

			// Root snaps to the camera's pose so the weapon view lines up with the camera.
			p_weapon.Root.position = weaponCam.transform.position ;
 			p_weapon.Root.rotation = weaponCam.transform.rotation ;
			
			// scnd
			s_weapon.transform.position = this.transform.position;
			s_weapon.transform.rotation = this.transform.rotation;

			// Aligns the secondary's attach bone with the primary's PosSecondary slot.
			s_weapon.Atach_weapon.position = p_weapon.PosSecondary.position;
			s_weapon.Atach_weapon.rotation = p_weapon.PosSecondary.rotation;

		}
	}


	#region Function used by delegate
	void Fire_Principal()
	{
	}

	void Fire_Secondary()
	{
	}	
	#endregion
}
