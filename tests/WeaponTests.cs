using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

// J6 primary weapons, J7 secondary weapons: each fired by the player's buttons at monsters of the level
// brought in front of the player in the start room.
public class WeaponTests
{
	static Weapon_base Weapons { get { return GameManager.player.GetComponentInChildren<Weapon_base> (); } }

	static float Health (Living l) { return l.life + l.armor; }

	static string HudAmmo { get { return World.Screen () [3]; } }

	/// <summary>Turns the view down (negative: up) by that many degrees with the mouse.</summary>
	static void LookDown (float degrees)
	{
		Host.MoveMouse (0f, -degrees * 60f / 80f);
		Host.Step ();
	}

	static void Hold (KeyCode k, int frames)
	{
		Host.Press (k);
		Host.Step (frames);
		Host.Release (k);
		Host.Step ();
	}

	[Theory]
	[InlineData ("SemiAutoRifle")]
	[InlineData ("AssaultRifle")]
	[InlineData ("LaserGun")]
	[InlineData ("Shotgun")]
	[InlineData ("Machinegun")]
	public void EachPrimarySpendsAmmoDamagesTheMonsterItHitsAndTheHudFollows (string name)
	{
		Play.ToLevel (name, "Bumper");
		var monster = PlayerTests.Bring<Dunkleosteus> (new Vector3 (0f, 0f, 6f));
		Primary_Weapon gun = Weapons.Primary_weap;
		Assert.Equal (name + "_scrp", gun.GetType ().Name);
		float health = Health (monster);
		Hold (KeyCode.Mouse0, 12);
		Host.Step ();
		Assert.True (Health (monster) < health);
		Assert.True (gun.ActualAmmo < gun.AmmoPerMagazine);
		Assert.Equal (((int)gun.ActualAmmo).ToString (), HudAmmo);
		Play.NoScriptError ();
	}

	[Theory]
	[InlineData ("AssaultRifle", 1f)]
	// A tap charges the rifle one frame: 1 + 0.02 x 2.
	[InlineData ("SemiAutoRifle", 1.04f)]
	public void AShotOnTheWeaknessDoesDoubleDamageAndShowsTheCriticalHitMarker (string name, float charge)
	{
		Play.ToLevel (name);
		var monster = PlayerTests.Bring<Dunkleosteus> (new Vector3 (0f, 0f, 6f));
		var marker = Play.Find<Animation> ("Hit Marker");
		float damage = Player.CurrentStat.FullComputeValue_DamagePrimary * charge, factor = monster.CurrentStat.DamageTaken.Factor;
		// Below the weakness, which the rifle's ray would pierce behind the body.
		LookDown (3f);
		float health = Health (monster);
		Hold (KeyCode.Mouse0, 1);
		Host.Step ();
		Assert.Equal (health - damage * factor - monster.CurrentStat.DamageTaken.Value, Health (monster), 2);
		Assert.True (marker.IsPlaying ("ui_HitMarker_OnHit"));
		Host.Step (20);
		monster.transform.position = GameManager.player.transform.position + new Vector3 (0f, 0f, 6f);
		monster.rb.velocity = Vector3.zero;
		// Over the body, at the weakness on its top.
		LookDown (-7.8f);
		health = Health (monster);
		Hold (KeyCode.Mouse0, 1);
		Host.Step ();
		Assert.Equal (health - damage * factor * 2f - monster.CurrentStat.DamageTaken.Value, Health (monster), 2);
		Assert.True (marker.IsPlaying ("ui_HitMarker_OnHitCrit"));
		Play.NoScriptError ();
	}

	[Fact]
	public void TheSemiAutoRifleFiresOnReleaseAndItsChargeRaisesDamageAndPiercing ()
	{
		Play.ToLevel ("SemiAutoRifle", "Bumper");
		var first = PlayerTests.Bring<Dunkleosteus> (new Vector3 (0f, 0f, 4f));
		var second = PlayerTests.Bring<Turret> (new Vector3 (0f, 0f, 8f));
		// Down through the big fish's body to the turret's centre.
		LookDown ((float)System.Math.Atan (0.95 / 8.0) * Mathf.Rad2Deg);
		float one = Health (first), two = Health (second);
		Host.Press (KeyCode.Mouse0);
		Host.Step (5);
		Assert.Equal (one, Health (first));
		Host.Release (KeyCode.Mouse0);
		Host.Step (2);
		float damage = Player.CurrentStat.FullComputeValue_DamagePrimary, tap = one - Health (first);
		// 5 frames of charge: a tenth of the full charge, whose factor is 2.
		Assert.Equal (damage * (1f + 0.1f * 2f), tap, 2);
		Assert.Equal (two, Health (second));
		first.transform.position = GameManager.player.transform.position + new Vector3 (0f, 0f, 4f);
		first.rb.velocity = Vector3.zero;
		Host.Step (25);
		one = Health (first);
		// A full charge (1 s) spends 5 rounds, triples the damage and pierces 1 + 3 monsters.
		float ammo = Weapons.Primary_weap.ActualAmmo;
		Hold (KeyCode.Mouse0, 60);
		Host.Step ();
		Assert.Equal (ammo - 5f, Weapons.Primary_weap.ActualAmmo, 2);
		Assert.Equal (damage * 3f, one - Health (first), 2);
		Assert.True (Health (second) < two);
		Play.NoScriptError ();
	}

	[Fact]
	public void APunchEndsTheRifleChargeInOneShotAndATapLeavesTheHudAtTheRiflesAmmo ()
	{
		Play.ToLevel ("SemiAutoRifle", "Bumper");
		Primary_Weapon gun = Weapons.Primary_weap;
		// Fire1 held from 0.3 s of charge (1.5 rounds) to the middle of a punch.
		Host.Press (KeyCode.Mouse0);
		Host.Step (15);
		Key (KeyCode.F);
		Host.Step (30);
		Host.Release (KeyCode.Mouse0);
		Host.Step (80);
		Assert.Equal (18.5f, gun.ActualAmmo, 2);
		// A tap spends its minimum of a round on release.
		Hold (KeyCode.Mouse0, 1);
		Assert.Equal (17.5f, gun.ActualAmmo, 2);
		Assert.Equal ("17", HudAmmo);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheLaserBeamDrainsItsEnergyWhileHeldAndRefillsAfterAPause ()
	{
		Play.ToLevel ("LaserGun", "Bumper");
		Primary_Weapon laser = Weapons.Primary_weap;
		var beam = laser.GetComponent<LineRenderer> ();
		Host.Press (KeyCode.Mouse0);
		Host.Step (50);
		Assert.True (beam.enabled);
		// 30 a second.
		Assert.Equal (70f, laser.ActualAmmo, 0);
		Host.Release (KeyCode.Mouse0);
		Host.Step ();
		Assert.False (beam.enabled);
		float left = laser.ActualAmmo;
		// The pause is 0.8 s times the emptied part (0.3): 12 frames, then 20 a second.
		Host.Step (10);
		Assert.Equal (left, laser.ActualAmmo);
		Host.Step (5);
		left = laser.ActualAmmo;
		Host.Step (25);
		Assert.Equal (left + 25 * 0.02f * 20f, laser.ActualAmmo, 2);
		Host.Step (80);
		Assert.Equal (100f, laser.ActualAmmo);
		Assert.Equal ("100", HudAmmo);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheShotgunFiresEightPelletsInAConeThatMarkTheWall ()
	{
		Play.ToLevel ("Shotgun", "Bumper");
		Transform eye = Camera.main.transform;
		Hold (KeyCode.Mouse0, 1);
		var marks = Object.FindObjectsOfType<DecalInfo> ().Where (d => d.Timer > 0f).ToList ();
		Assert.Equal (8, marks.Count);
		Assert.All (marks, d => Assert.True (Vector3.Angle (d.transform.position - eye.position, eye.forward) <= 7.01f));
		Assert.True (marks.Select (d => d.transform.position).Distinct ().Count () > 1);
		Assert.Equal (7, Weapons.Primary_weap.ActualAmmo);
		Play.NoScriptError ();
	}

	[Fact]
	public void ABloodMarkReusedAfterItsTimeKeepsItsSize ()
	{
		Play.ToLevel ();
		// B (the debug key) marks the wall ahead with blood; the pool's 20 marks are reused once their 20 s are over.
		for (int i = 0; i < 40; i++) {
			Key (KeyCode.B);
			if (i == 19)
				Host.Step (1000);
		}
		var marks = Object.FindObjectsOfType<DecalInfo> ().Where (d => d.name == "BloodDecal").Select (d => d.transform.GetChild (0).localScale).ToList ();
		Assert.Equal (20, marks.Count);
		Assert.All (marks, s => Assert.True (s.x >= 0.5f && s.x <= 1.5f && s.z >= 0.5f && s.z <= 1.5f, s.ToString ()));
		Play.NoScriptError ();
	}

	[Fact]
	public void ShotsPushAPropAndLeaveTheirMarkOnIt ()
	{
		Play.ToLevel ("Machinegun", "Bumper");
		Prop prop = GameManager.gm.currentLevel.gridRoom.Cast<Room> ().Where (r => r != null && r.linkedRM != null)
			.SelectMany (r => r.linkedRM.GetComponentsInChildren<Prop> (true)).First (p => p.GetType () == typeof(Prop) && p.GetComponent<Pop> () == null);
		prop.transform.SetParent (null);
		prop.transform.position = Camera.main.transform.position + GameManager.player.transform.forward * 5f;
		Host.Step ();
		Hold (KeyCode.Mouse0, 1);
		Assert.True (prop.GetComponent<Rigidbody> ().velocity.z > 0f);
		Assert.NotNull (prop.GetComponentInChildren<DecalInfo> ());
		Play.NoScriptError ();
	}

	[Fact]
	public void AnEmptyOrReloadedMagazineRefillsAfterTheReloadTime ()
	{
		Play.ToLevel ();
		Primary_Weapon gun = Weapons.Primary_weap;
		Hold (KeyCode.Mouse0, 12);
		Assert.Equal (27, gun.ActualAmmo);
		Hold (KeyCode.R, 1);
		// No shot while reloading.
		Hold (KeyCode.Mouse0, 60);
		Assert.Equal (27, gun.ActualAmmo);
		Host.Step (14);
		Assert.Equal (30, gun.ActualAmmo);
		Assert.Equal ("30", HudAmmo);
		// 30 shots, one every 0.1 s; the last one starts the reload.
		Host.Press (KeyCode.Mouse0);
		Host.Step (150);
		Assert.Equal (0, gun.ActualAmmo);
		Assert.Equal ("0", HudAmmo);
		Assert.True (gun.ReloadingTimer > 0f);
		Host.Release (KeyCode.Mouse0);
		Host.Step (76);
		Assert.Equal (30, gun.ActualAmmo);
		Assert.Equal ("30", HudAmmo);
		Play.NoScriptError ();
	}

	[Theory]
	[InlineData ("Bumper", 2.5f)]
	[InlineData ("FlameThrower", 2.5f)]
	[InlineData ("GrenadeLauncher", 6f)]
	[InlineData ("RocketLauncher", 6f)]
	public void EachSecondaryDamagesTheMonsterInFrontThenWaitsItsCooldown (string name, float distance)
	{
		Play.ToLevel ("AssaultRifle", name);
		var monster = PlayerTests.Bring<Dunkleosteus> (new Vector3 (0f, 0f, distance));
		Secondary_Weapon module = Weapons.Secondary_weap;
		Assert.Equal (name + "_scrp", module.GetType ().Name);
		float health = Health (monster);
		Hold (KeyCode.Mouse1, 10);
		Host.Step (10);
		Assert.True (Health (monster) < health);
		Assert.True (module.CoolDownTimer > 0f);
		monster.transform.position = GameManager.player.transform.position + GameManager.player.transform.forward * distance;
		monster.rb.velocity = Vector3.zero;
		Host.Step ();
		health = Health (monster);
		float cooldown = module.CoolDownTimer;
		// Pressed again during the cooldown: nothing but the flames' burn, and the cooldown goes on.
		Hold (KeyCode.Mouse1, 10);
		Host.Step (10);
		Assert.True (health - Health (monster) < 3f);
		Assert.Equal (cooldown - 21 * 0.02f, module.CoolDownTimer, 2);
		Host.Step ((int)(module.CoolDownTimer / 0.02f) + 1);
		Hold (KeyCode.Mouse1, 10);
		Host.Step (10);
		Assert.True (Health (monster) < health - 1f);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheBumperPushesTheMonsterAwayAndSendsItsBulletBack ()
	{
		Play.ToLevel ("AssaultRifle", "Bumper");
		var monster = PlayerTests.Bring<ZombieWander> (new Vector3 (0f, 0f, 8f));
		Transform p = GameManager.player.transform;
		// The monster's bullet flies at the player, 2 in front, at the monster's height.
		var bullet = Object.Instantiate (Resources.Load<MonsterBulletList> ("MBulletSO").bulletList [(int)MBulletType.Foward],
			new Vector3 (p.position.x, monster.transform.position.y, p.position.z + 2f), Quaternion.identity).GetComponent<MFowardBullet> ();
		bullet.Init (monster, -p.forward, 10f, 10f);
		Host.Step ();
		float life = Player.life, health = Health (monster);
		Hold (KeyCode.Mouse1, 1);
		Host.Step (40);
		Assert.True (bullet == null);
		Assert.Equal (life, Player.life);
		Assert.Equal (health - 10f * monster.CurrentStat.DamageTaken.Factor - monster.CurrentStat.DamageTaken.Value, Health (monster), 2);

		Host.Step (51 * 3);
		monster.transform.position = GameManager.player.transform.position + GameManager.player.transform.forward * 2f;
		Host.Step ();
		float z = monster.transform.position.z;
		Hold (KeyCode.Mouse1, 1);
		Host.Step (5);
		Assert.True (monster.transform.position.z > z + 0.5f);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheFlameThrowerBurnsOnlyItsConeWhileHeldAndCoolsDownLongerTheLongerItFired ()
	{
		Play.ToLevel ("AssaultRifle", "FlameThrower");
		var front = PlayerTests.Bring<Dunkleosteus> (new Vector3 (0f, 0f, 3f));
		var side = PlayerTests.Bring<Turret> (new Vector3 (4f, 0f, 3f));
		var module = Weapons.Secondary_weap;
		float health = Health (side);
		Host.Press (KeyCode.Mouse1);
		Host.Step (25);
		Assert.True (front.CurrentStat.Dot.Value > 0f);
		Assert.Equal (0f, module.CoolDownTimer);
		Host.Release (KeyCode.Mouse1);
		Host.Step ();
		Assert.Equal (health, Health (side));
		// The cooldown of 2 s, plus 1 s for each second of flames.
		Assert.Equal (2.5f, module.CoolDownTimer, 1);
		// Held longer than its 3 s of fuel, it stops by itself.
		Host.Step (130);
		Host.Press (KeyCode.Mouse1);
		Host.Step (160);
		Assert.Equal (5f - 0.02f * 9, module.CoolDownTimer, 1);
		Host.Release (KeyCode.Mouse1);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheGrenadeFliesAtTheCrosshairBouncesThenExplodesAfterItsFuseAndTheRocketOnTheWallItHits ()
	{
		Play.ToLevel ("AssaultRifle", "GrenadeLauncher");
		Transform eye = Camera.main.transform;
		RaycastHit aim;
		Assert.True (Physics.Raycast (eye.position, eye.forward, out aim));
		Host.Press (KeyCode.Mouse1);
		Host.Step ();
		Rigidbody grenade = Object.FindObjectOfType<bounce_Bullet> ().GetComponent<Rigidbody> ();
		// It flies from the muzzle to the point under the crosshair.
		Assert.True (Vector3.Angle (grenade.velocity, aim.point - grenade.position) < 0.1f);
		Host.Release (KeyCode.Mouse1);
		Host.Step ();
		float rise = 0f;
		int frames = 0;
		for (; grenade != null && frames < 200; frames++) {
			Host.Step ();
			if (grenade != null)
				rise = Mathf.Max (rise, grenade.velocity.y);
		}
		Assert.True (rise > 1f);
		// It falls to the floor in 25 frames, then the fuse burns 2 s.
		Assert.InRange (frames, 120, 140);
		Assert.NotNull (GameObject.Find ("Explosion_PartSyst"));

		Play.ToLevel ("AssaultRifle", "RocketLauncher");
		var monster = PlayerTests.Bring<ZombieWander> (new Vector3 (3f, 0f, 21.5f));
		float health = Health (monster);
		Hold (KeyCode.Mouse1, 1);
		Host.Step (15);
		Assert.Null (Object.FindObjectOfType<ExploRocket_scrp> ());
		Assert.True (Health (monster) < health);
		Play.NoScriptError ();
	}
}
