/*
 * Register builds every player-side asset in a fixed order. First it builds the GFX Manager, whose
 * effect prefabs are set on its fields and also kept in fx under the same names. Then it builds
 * the impact and death-blood emitters, the five primary weapons, the four secondaries and the
 * Player. Secondaries looks up its shoot effect in fx, so Gfx must run before it. Weapons share
 * one builder, Weapon, and get their fields from name/value pairs through Add. Each finished
 * object is registered under a path through Asset.
 */
using System;
using System.Collections.Generic;
using Assets.ItemDictionary;
using Obtavik;
using UnityEngine;

/// <summary>The player's assets: the Player prefab, the nine weapons with their projectiles, the GFX Manager
/// with every effect it hands out, and the impact and death-blood emitters.</summary>
public static class PlayerAssets
{
	/// <summary>
	/// Keyed by effect name; Fx writes through the indexer, so a repeated name replaces the earlier
	/// prefab instead of throwing.
	/// </summary>
	static readonly Dictionary<string, GameObject> fx = new Dictionary<string, GameObject> ();

	/// <summary>
	/// Returns g unchanged so registration can wrap an expression, as with Player ().
	/// </summary>
	static GameObject Asset (string path, GameObject g)
	{
		Host.RegisterResource (path, g);
		return g;
	}

	static Material Mat (string shader, Color emission)
	{
		var m = new Material (Shader.Find (shader));
		// The glow colour goes in the material's "_EmissionColor" property.
		m.SetColor ("_EmissionColor", emission);
		return m;
	}

	static Component Add (GameObject g, Type type, object[] fields)
	{
		Component c = g.AddComponent (type);
		// fields alternates name, value; i + 1 < Length drops an unpaired last name, so five
		// entries set only pairs 0 and 2. A non-string name slot throws InvalidCastException.
		for (int i = 0; i + 1 < fields.Length; i += 2)
			B.Set (c, (string)fields [i], fields [i + 1]);
		return c;
	}

	/// <summary>A blank effect prefab named as its GFXManager field, with named child systems; a one-shot
	/// lasts a second and removes itself.</summary>
	static GameObject Fx (string name, bool oneShot, params string[] children)
	{
		GameObject g = B.Effect (name);
		foreach (string c in children)
			B.Effect (c, g.transform);
		// A one-shot sets every particle system, children included, to one second without looping.
		if (oneShot) {
			foreach (var ps in g.GetComponentsInChildren<ParticleSystem> ()) {
				var main = ps.main;
				main.duration = 1f;
				main.loop = false;
			}
			g.AddComponent<AutoDestroyEmitter> ();
		}
		// The prefab is stored in fx and returned in the same expression.
		return fx [name] = B.Prefab (g);
	}

	/// <summary>A decal prefab: the pool's object with its drawn decal as child 0.</summary>
	static GameObject Decal (string name)
	{
		GameObject g = B.Obj (name);
		// The decal material uses the "Decal" shader with black emission.
		B.Add<Decal> (B.Obj ("Decal", g.transform), "m_Material", Mat ("Decal", Color.black));
		return B.Prefab (g);
	}

	/// <summary>An animator whose controller rests in Idle and plays a state on each trigger (from any state)
	/// or while each bool is on, back to Idle at its end.</summary>
	static void Anim (GameObject g, float length, string[] triggers, string flag = null)
	{
		var c = new RuntimeAnimatorController { name = g.name };
		// Idle loops on a one-second clip; every other state returns to it.
		AnimatorState idle = c.AddState ("Idle", new AnimationClip { name = "Idle", length = 1f, wrapMode = WrapMode.Loop });
		foreach (string t in triggers) {
			// Each trigger gets a non-looping state that exits to Idle, plus an any-state
			// transition gated by the trigger's own parameter name.
			c.AddState (t, new AnimationClip { name = t, length = length }).AddExitTransition ("Idle");
			c.anyStateTransitions.Add (new AnimatorStateTransition { destinationState = t }.AddCondition (AnimatorConditionMode.If, 0f, t));
		}
		// With a flag, Idle enters the looping flag state while the flag is true and leaves it
		// when false; LaserGun passes no triggers, so it has only Idle and OnFire.
		if (flag != null) {
			idle.AddTransition (flag).AddCondition (AnimatorConditionMode.If, 0f, flag);
			c.AddState (flag, new AnimationClip { name = flag, length = length, wrapMode = WrapMode.Loop })
				.AddTransition ("Idle").AddCondition (AnimatorConditionMode.IfNot, 0f, flag);
		}
		g.AddComponent<Animator> ().runtimeAnimatorController = c;
	}

	static void Layer (GameObject g, string layer)
	{
		// The true argument includes inactive objects, so the Player's hidden torch and arm still
		// get the layer.
		foreach (var t in g.GetComponentsInChildren<Transform> (true))
			t.gameObject.layer = LayerMask.NameToLayer (layer);
	}

	/// <summary>A weapon model: its root bone holding the mesh (with the weapon's glow), the cannons and the mounts.</summary>
	static GameObject Weapon (string name, Color glow, int cannons, string root, params string[] mounts)
	{
		// Hierarchy is g, then the root bone, then Mesh; mounts and cannons also hang under the
		// bone.
		GameObject g = B.Obj (name), bone = B.Obj (root, g.transform), mesh = B.Obj ("Mesh", bone.transform);
		mesh.AddComponent<MeshFilter> ();
		mesh.AddComponent<MeshRenderer> ().sharedMaterial = Mat ("Standard", glow);
		foreach (string m in mounts)
			B.Obj (m, bone.transform, new Vector3 (0f, -0.1f, 0.2f));
		for (int i = 0; i < cannons; i++)
			B.Obj ("B_canon_" + i, bone.transform, new Vector3 (0.25f + 0.05f * i, -0.25f, 0.8f));
		return g;
	}

	public static void Register ()
	{
		// Clearing lets a second Register rebuild fx from empty.
		fx.Clear ();
		Gfx ();
		GameObject impact = B.Effect ("ImpactBullet");
		// The bullet impact gets DestroyEmitter, unlike the one-shot effects, which get
		// AutoDestroyEmitter.
		impact.AddComponent<DestroyEmitter> ();
		Asset ("FX_Weap/Impact/ImpactBullet", impact);
		Asset ("DeathEmitter/DeathBloodEmitter", B.Effect ("DeathBloodEmitter"));
		Primaries ();
		Secondaries ();
		Asset ("Player", Player ());
	}

	static void Gfx ()
	{
		GameObject g = B.Obj ("GFX Manager");
		var gfx = g.AddComponent<GFXManager> ();
		// Five codes times two plus four suffixes gives 30 effects; each field name equals the
		// effect name.
		foreach (string w in new[] { "war", "wlg", "wmg", "wrg", "wsh" }) {
			foreach (string f in new[] { "_canon_shoot", "_bullet_impact" })
				B.Set (gfx, w + f, Fx (w + f, false));
			foreach (string t in new[] { "default", "burn", "frozen", "electric" })
				B.Set (gfx, w + "_canon_trail_" + t, Fx (w + "_canon_trail_" + t, false, w == "wlg" ? "ps_laserSparkle" : "ps_bullet"));
		}
		foreach (string f in new[] { "wlg_canon_impact", "wrg_canon_charge", "wrg_canon_charged", "mrl_canon_shoot", "mrl_explosion",
			"mbp_canon_shoot", "mft_canon_shoot", "mgl_canon_shoot", "living_hit_splash", "living_hit_critical", "living_burn",
			"living_frozen", "living_electric", "player_jump", "lootBoxEffect" })
			B.Set (gfx, f, Fx (f, false));
		// Three child systems: front, side and back hits.
		B.Set (gfx, "living_hit_located", Fx ("living_hit_located", false, "hit_front", "hit_side", "hit_back"));
		// In Gfx, only these two Fx calls are one-shots.
		B.Set (gfx, "living_death", Fx ("living_death", true));
		B.Set (gfx, "projectil_explosion", Fx ("projectil_explosion", true));

		// Explosions: child 0 is spawned, child 1 is the look of the largest radius it is scaled toward.
		GameObject explosion = B.Obj ("explosion");
		// Each tuple holds name, lifetime, size and burst count: Explosion lasts 0.5 s at size 1
		// with 20 particles, ExplosionLarge 1.5 s at size 4 with 80.
		foreach (var e in new[] { Tuple.Create ("Explosion", 0.5f, 1f, (short)20), Tuple.Create ("ExplosionLarge", 1.5f, 4f, (short)80) }) {
			var ps = B.Effect (e.Item1, explosion.transform).GetComponent<ParticleSystem> ();
			var main = ps.main;
			main.duration = 1f;
			main.loop = false;
			main.startLifetime = e.Item2;
			main.startSize = e.Item3;
			ps.emission.SetBursts (new[] { new ParticleSystem.Burst (0f, e.Item4) });
		}
		// Only child 0 removes itself; child 1 carries no AutoDestroyEmitter.
		explosion.transform.GetChild (0).gameObject.AddComponent<AutoDestroyEmitter> ();
		B.Set (gfx, "explosion", B.Prefab (explosion));

		foreach (string d in new[] { "impacteAssault", "impacteShotgun", "impacteMachinegun", "impacteLasergun", "impacteRailgun", "impacteExplosion" })
			B.Set (gfx, d, Decal (d));
		// bloodOnWorld takes an array of two decal prefabs, not a single one.
		B.Set (gfx, "bloodOnWorld", new[] { Decal ("blood0"), Decal ("blood1") });

		GameObject elec = B.Obj ("elecTrail");
		elec.AddComponent<LineRenderer> ().material = Mat ("Particles/Additive", new Color (0f, 1f, 1f));
		elec.AddComponent<TrailElec> ();
		B.Set (gfx, "elecTrail", B.Prefab (elec));
		// The manager is registered only after all its fields are set.
		Asset ("GFX Manager", g);
	}

	static void Primaries ()
	{
		// name, glow, cannons, Primary_Weapon settings then the weapon's own.
		var weapons = new[] {
			Tuple.Create (typeof(SemiAutoRifle_scrp), new Color (0f, 1f, 1f), 1, new object[] { "fireDelay", 0.4f, "reloadingDelay", 2f, "dammage", 35f,
				"ammoPerMagazine", 20, "knockBackFactor", 15f, "MaxChargeFactor", 2f, "DurationCharge", 1f, "AmmoPerMaxShoot", 5f,
				"MinimumAmmoPerShoot", 1f, "NbrMaxShootPerfored", 3 }),
			Tuple.Create (typeof(AssaultRifle_scrp), Color.yellow, 1, new object[] { "fireDelay", 0.1f, "reloadingDelay", 1.5f, "dammage", 12f,
				"ammoPerMagazine", 30, "knockBackFactor", 4f, "maxDeviationRate", 4f, "MaxShotDev", 10, "EasDevType", Ease.EASE_TYPE.QUAD_IN }),
			Tuple.Create (typeof(LaserGun_scrp), Color.red, 1, new object[] { "fireDelay", 0f, "reloadingDelay", 1f, "dammage", 45f,
				"ammoPerMagazine", 100, "knockBackFactor", 10f }),
			Tuple.Create (typeof(Shotgun_scrp), new Color (1f, 0.5f, 0f), 1, new object[] { "fireDelay", 0.8f, "reloadingDelay", 2f, "dammage", 9f,
				"ammoPerMagazine", 8, "knockBackFactor", 6f, "maxDeviationRate", 7f, "NbrBullet_Pershot", 8 }),
			Tuple.Create (typeof(Machinegun_scrp), Color.green, 2, new object[] { "fireDelay", 0.07f, "reloadingDelay", 3f, "dammage", 9f,
				"ammoPerMagazine", 100, "knockBackFactor", 3f, "maxDeviationRate", 6f, "MaxShotDev", 20, "devTimeReturn", 1.5f,
				"EasDevType", Ease.EASE_TYPE.CUBE_IN })
		};
		foreach (var w in weapons) {
			// "SemiAutoRifle_scrp" becomes "SemiAutoRifle", used as the object name, the enum
			// member and the path "Primary/SemiAutoRifle"; Enum.Parse throws ArgumentException if
			// no member matches.
			string name = w.Item1.Name.Replace ("_scrp", "");
			GameObject g = Weapon (name, w.Item2, w.Item3, "B_root", "B_atch_mod");
			// The type must derive from Primary_Weapon, or the cast throws InvalidCastException.
			var p = (Primary_Weapon)Add (g, w.Item1, w.Item4);
			p.type = (TypePrimary_Weapon)Enum.Parse (typeof(TypePrimary_Weapon), name);
			if (p is LaserGun_scrp)
				g.AddComponent<LineRenderer> ().material = Mat ("Particles/Additive", Color.red);
			// Machinegun matches no branch and gets no Animator.
			if (p is SemiAutoRifle_scrp)
				Anim (g, 1f, new[] { "Charge" });
			else if (p is AssaultRifle_scrp)
				Anim (g, 0.1f, new[] { "Fire", "Reload" });
			else if (p is LaserGun_scrp)
				Anim (g, 0.5f, new string[0], "OnFire");
			else if (p is Shotgun_scrp)
				Anim (g, 0.6f, new[] { "Next", "Reloading" });
			// Runs after every child is built, so the cannons, mounts and mesh all join the layer.
			Layer (g, "Weapon");
			Asset ("Primary/" + name, g);
		}
	}

	static void Secondaries ()
	{
		GameObject grenade = B.Obj ("Grenade");
		var shell = grenade.AddComponent<SphereCollider> ();
		shell.radius = 0.15f;
		// The grenade bounces with bounciness 0.6 and carries a 2-second lifetime field.
		shell.sharedMaterial = new PhysicMaterial { name = "Bouncy", bounciness = 0.6f };
		grenade.AddComponent<Rigidbody> ();
		B.Add<bounce_Bullet> (grenade, "fLifeDuration", 2f);
		Layer (grenade, "Bullet");

		GameObject rocket = B.Obj ("Rocket");
		rocket.AddComponent<SphereCollider> ().radius = 0.2f;
		// Without gravity the rocket keeps a straight path.
		rocket.AddComponent<Rigidbody> ().useGravity = false;
		B.Add<ExploRocket_scrp> (rocket, "fForceExplode", 60f, "fRangeExplode", 5f);
		Layer (rocket, "Bullet");

		// Each tuple holds the type, the effect code for the shoot effect and the field pairs.
		var weapons = new[] {
			Tuple.Create (typeof(Bumper_scrp), "mbp", new object[] { "dammage", 20f, "cooldown", 3f, "BumpForce", 40f, "sizeOfBox", new Vector3 (3f, 3f, 4f) }),
			Tuple.Create (typeof(FlameThrower_scrp), "mft", new object[] { "dammage", 25f, "cooldown", 2f, "maxAmmoPerShot", 3f,
				"MalusCooldownPerAmmo", 1f, "Distance", 6f, "Radius", 1.5f }),
			Tuple.Create (typeof(GrenadeLauncher_scrp), "mgl", new object[] { "dammage", 60f, "cooldown", 2.5f,
				"bullet_obj", B.Prefab (grenade), "fBulletSpeed", 25f }),
			Tuple.Create (typeof(RocketLauncher_scrp), "mrl", new object[] { "dammage", 80f, "cooldown", 4f,
				"rocket_pref", B.Prefab (rocket) })
		};
		foreach (var w in weapons) {
			string name = w.Item1.Name.Replace ("_scrp", "");
			// Secondaries get black glow, one cannon, root "B_atch_weap" and no mounts.
			GameObject g = Weapon (name, Color.black, 1, "B_atch_weap");
			// Layer runs before the root's own layer is set; reversing the order would put the
			// root back on "Weapon".
			Layer (g, "Weapon");
			if (w.Item1 == typeof(Bumper_scrp))
				g.AddComponent<BoxCollider> ().isTrigger = true;
			if (w.Item1 == typeof(FlameThrower_scrp)) {
				var flame = g.AddComponent<CapsuleCollider> ();
				// Direction 2 lays the capsule along the local Z axis, the way the weapon points.
				flame.direction = 2;
				flame.isTrigger = true;
			}
			// The reach of the bumper and the flames is no target for the aiming rays.
			g.layer = LayerMask.NameToLayer ("Ignore Raycast");
			var s = (Secondary_Weapon)Add (g, w.Item1, w.Item3);
			s.type = (TypeSecondary_Weapon)Enum.Parse (typeof(TypeSecondary_Weapon), name);
			// "mbp" reads fx["mbp_canon_shoot"]; without Gfx run first the lookup throws
			// KeyNotFoundException.
			B.Set (s, "onFireParticule", fx [w.Item2 + "_canon_shoot"]);
			Anim (g, 0.5f, new[] { "Fire" });
			Asset ("Secondary/" + name, g);
		}
	}

	static GameObject Player ()
	{
		GameObject p = B.Obj ("Player");
		p.tag = "Player";
		// Frozen rotation keeps physics from tipping the capsule over.
		p.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
		var capsule = p.AddComponent<CapsuleCollider> ();
		capsule.height = 2f;
		capsule.radius = 0.5f;

		// eye is both the camera's local position and Player_Move's posIdle.
		Vector3 eye = new Vector3 (0f, 0.8f, 0f);
		GameObject cam = B.Obj ("Main Camera", p.transform, eye);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		cam.AddComponent<Camera_Move> ();
		B.Add<Shockwave> (cam, "material", Mat ("Hidden/Shockwave", Color.black));
		// Enabling it later runs its OnEnable, which restarts the fade from 0.
		B.Add<DeathScreenShader> (cam, "material", Mat ("Hidden/DeathScreen", Color.black)).enabled = false;
		// One texture object is shared by CameraMergeDisplay's weaponAlphaRt and
		// RenderWeaponAlpha's weaponAlphaText.
		var alpha = new RenderTexture (1920, 1080, 0);
		B.Add<CameraMergeDisplay> (cam, "shaderMerge", Shader.Find ("Hidden/CameraMerge"), "worldRt", new RenderTexture (1920, 1080, 24),
			"weaponRt", new RenderTexture (1920, 1080, 24), "weaponAlphaRt", alpha);
		GameObject torch = B.Obj ("Torch", cam.transform);
		var light = torch.AddComponent<Light> ();
		light.type = LightType.Spot;
		light.range = 25f;
		torch.SetActive (false);

		GameObject wcam = B.Obj ("Weapon Camera", cam.transform);
		// Depth 1 orders the weapon camera after cameras of lower depth.
		wcam.AddComponent<Camera> ().depth = 1f;
		B.Add<RenderWeaponAlpha> (wcam, "weaponAlphaText", alpha);
		B.Obj ("Weapons", wcam.transform).AddComponent<Weapon_base> ();
		// armBegin is both the arm's start position and Player_Move's posBegin.
		Vector3 armBegin = new Vector3 (0.3f, -0.6f, 0.2f);
		GameObject arm = B.Obj ("Arm", wcam.transform, armBegin);
		arm.AddComponent<MeshFilter> ();
		arm.AddComponent<MeshRenderer> ().sharedMaterial = Mat ("Standard", Color.black);
		arm.SetActive (false);

		// CacCollider is made after this call, so the call does not relabel it.
		Layer (p, "Player");
		// box is both the collider's size and Player_Move's sizeOfBox.
		Vector3 box = new Vector3 (1.5f, 1.5f, 2.5f);
		GameObject cac = B.Box ("CacCollider", p.transform, new Vector3 (0f, 0.5f, 0.6f), box, "Ignore Raycast", true);
		// Only the punch's box (OverlapBox reads its size): off, so it hides the player from no ray.
		cac.GetComponent<BoxCollider> ().enabled = false;
		var stat = new LivingStat { MaxLife = new LivingStat.Stat (100f, 1f), MaxArmor = new LivingStat.Stat (50f, 1f), DamageCAC = new LivingStat.Stat (25f, 1f) };
		B.Add<Player_Move> (p, "m_statBase", stat, "JumpDuringDash", true, "jumpForce", 15f, "torchLight", torch, "posIdle", eye,
			"posCrouch", new Vector3 (0f, -0.2f, 0f), "armCac", arm, "posBegin", armBegin, "posEnd", new Vector3 (0.1f, -0.3f, 0.9f),
			"posWeaponEnd", new Vector3 (0f, -0.05f, 0f), "sizeOfBox", box, "attacheCollider", cac.transform,
			"maxTakingAngle_Passif", 30f, "maxTakingDist_Passif", 10f, "maxTakingAngle_Object", 30f, "maxTakingDist_Object", 10f,
			"maxTakingAngle_Shop", 30f, "maxTakingDist_Shop", 10f);
		B.Add<CameraShake> (p, "camTarget", cam.transform);
		p.AddComponent<PlayerPickUps> ();
		p.AddComponent<PlayerConsommables> ();
		return p;
	}
}
