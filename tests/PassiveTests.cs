/*
 * Tests passive upgrades: taking them from a PassifObject with E when looked at within reach, and
 * what each named container does to the player or to monsters hit. Containers are looked up by
 * name in the PASSIF_CONTAINER_LIST resource and given straight to the player with GivePassif.
 * Face places and aims the player, Target prepares a monster that survives many shots, and
 * ShootUntil fires at it until a condition holds. The impact test calls
 * PassifDelegateContainer.ClearOnNewGame before giving each new container.
 */
using System;
using System.IO;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>J12: passive objects and what each passive class does.</summary>
public class PassiveTests
{
	/// <summary>
	/// First throws when no container has that name, failing the test.
	/// </summary>
	static PassifContainer Container (string name) { return Resources.Load<PassifContainerList> ("PASSIF_CONTAINER_LIST").containers.First (c => c.name == name); }

	/// <summary>Stands the player dist units south of a point, looking at it (yaw 0 and the pitch it needs) or up, away from it.</summary>
	internal static void Face (Vector3 at, float dist, bool away = false)
	{
		Transform p = GameManager.player.transform;
		// Keeps the player's height and moves it dist units back along z from the point.
		p.position = new Vector3 (at.x, p.position.y, at.z - dist);
		p.rotation = Quaternion.identity;
		Vector3 d = at - Camera.main.transform.position;
		// Pitch is minus the arctangent of the height difference over dist, in degrees: a point 1
		// unit above the camera from 4 units away gives about -14, looking up; away uses -80,
		// looking well above the point.
		Player.SetOrientation (new Vector3 (away ? -80 : (float)(-Math.Atan2 (d.y, dist) * 180 / Math.PI), 0, 0));
		Host.Step (3);
	}

	/// <summary>The end room's zombie, made hard to kill, in the middle of its room (the player in the room).</summary>
	static Monster Target ()
	{
		RoomManager end = Room ("EndRoom");
		end.ActiveRoom (true);
		GameManager.player.transform.position = end.transform.position + Vector3.up;
		Host.Step ();
		Monster z = end.GetComponentInChildren<Monster> ();
		// 100000 life keeps it alive through up to 40 shots.
		z.life = 100000;
		// Centres it on the room in x and z while keeping its own height.
		z.transform.position = end.transform.position + new Vector3 (0, z.transform.position.y - end.transform.position.y, 0);
		return z;
	}

	/// <summary>Taps Fire1 at the monster, put back where it was before each shot, until the condition holds; false after 40 shots.</summary>
	static bool ShootUntil (Monster m, Func<bool> done)
	{
		Vector3 at = m.transform.position;
		for (int i = 0; i < 40; i++) {
			// Putting it back and zeroing velocity before every shot undoes knockback, so each
			// shot comes from 5 units at the same spot; a push is still seen because the check
			// runs after the step, before the next reset.
			m.transform.position = at;
			m.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			Face (m.center.position, 5);
			Key (KeyCode.Mouse0);
			Host.Step (8);
			if (done ())
				return true;
		}
		return false;
	}

	[Fact]
	public void PassiveObject_LookedAtAndE_GivesItsPassive ()
	{
		Play.ToLevel ();
		// The start room's passive object is found through its grandparent's name.
		PassifObject po = UnityEngine.Object.FindObjectsOfType<PassifObject> ().First (o => o.transform.parent.parent.name == "StartRoom");
		// Init with a known container fixes the outcome: Heavy Plating adds 25 to max armor, so 50
		// becomes 75.
		po.Init (Container ("Heavy Plating"));
		Face (po.transform.position, 3);
		Assert.True (OnScreen ("Press [E] to Interact"));

		Key (KeyCode.E);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Assert.Equal (75f, Player.CurrentStat.MaxArmor.Value);
		// After 150 frames the obtained message must show and the object must be destroyed.
		Host.Step (150);
		Assert.True (OnScreen ("\"Heavy Plating\" obtained"));
		Assert.True (po == null);
		Play.NoScriptError ();
	}

	[Fact]
	public void PassiveObject_NotCorrupted_GivesATechnologicPassive ()
	{
		Play.ToLevel ();
		PassifObject po = UnityEngine.Object.FindObjectsOfType<PassifObject> ().First (o => o.transform.parent.parent.name == "StartRoom");
		Face (po.transform.position, 3);
		Key (KeyCode.E);
		Host.Step (150);
		string obtained = World.Screen ().First (t => t.Contains ("\" obtained"));
		// The container name is the text between the first pair of double quotes, so a message
		// starting with Vitality in quotes gives Vitality.
		Assert.False (Container (obtained.Split ('"') [1]).isCorrupted, obtained);
		Play.NoScriptError ();
	}

	[Fact]
	public void PassiveObject_OffersOnlyWhenLookedAtWithinReach ()
	{
		Play.ToLevel ();
		PassifObject po = UnityEngine.Object.FindObjectsOfType<PassifObject> ().First (o => o.transform.parent.parent.name == "StartRoom");
		po.Init (Container ("Vitality"));
		// At 7 units it is out of reach and at 3 looking away it is not looked at; E in either
		// case leaves max life at 100 and the object in place.
		Face (po.transform.position, 7);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Face (po.transform.position, 3, true);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Key (KeyCode.E);
		Assert.Equal (100f, Player.CurrentStat.MaxLife.Value);

		Face (po.transform.position, 3);
		Assert.True (OnScreen ("Press [E] to Interact"));
		Face (po.transform.position, 3, true);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Key (KeyCode.E);
		Assert.Equal (100f, Player.CurrentStat.MaxLife.Value);
		Assert.True (po.IsStillHere);
	}

	[Fact]
	public void StatPassives_ChangeThePlayersStats ()
	{
		Play.ToLevel ();
		Player_Move pm = Player;
		LivingStat b = pm.CurrentStat;
		// Each case pairs a container name with a check of CurrentStat against b, read before the
		// loop: Trigger Finger expects fire rate 0.8 times, so 0.5 becomes 0.4.
		var cases = new[] {
			Tuple.Create ("Trigger Finger", (Func<LivingStat, bool>)(s => Near (s.FireRate.Value, b.FireRate.Value * 0.8f))),
			Tuple.Create ("Quick Hands", (Func<LivingStat, bool>)(s => Near (s.ReloadingTime.Value, b.ReloadingTime.Value * 0.75f))),
			Tuple.Create ("Hollow Points", (Func<LivingStat, bool>)(s => Near (s.FullComputeValue_DamagePrimary, b.FullComputeValue_DamagePrimary + 5))),
			Tuple.Create ("Light Boots", (Func<LivingStat, bool>)(s => Near (s.MoveSpeed.Value, b.MoveSpeed.Value * 1.2f))),
			Tuple.Create ("Heavy Plating", (Func<LivingStat, bool>)(s => s.MaxArmor.Value == b.MaxArmor.Value + 25)),
			Tuple.Create ("Vitality", (Func<LivingStat, bool>)(s => s.MaxLife.Value == b.MaxLife.Value + 25)),
			Tuple.Create ("Berserk", (Func<LivingStat, bool>)(s => s.DamageGiven.Value == 5 && Near (s.FireRate.Value, b.FireRate.Value * 0.8f) && s.DamageTaken.Value == 5)),
			Tuple.Create ("Tank", (Func<LivingStat, bool>)(s => Near (s.DamageTaken.Factor, 0.6f) && Near (s.MoveSpeed.Value, b.MoveSpeed.Value * 0.8f))),
			Tuple.Create ("Prototype A", (Func<LivingStat, bool>)(s => s.FullComputeValue_DamageCAC == b.FullComputeValue_DamageCAC + 5)),
		};
		foreach (var c in cases) {
			Container (c.Item1).GivePassif (pm);
			Host.Step ();
			Assert.True (c.Item2 (pm.CurrentStat), c.Item1);
			// Iterates a ToList snapshot, so the loop does not enumerate continuEffect itself
			// while RemovePassif runs.
			foreach (Continue_EffectStat e in pm.continuEffect.ToList ())
				pm.RemovePassif (e);
			Host.Step ();
		}
		// After every removal, fire rate must be back at its starting value.
		Assert.Equal (b.FireRate.Value, pm.CurrentStat.FireRate.Value);
		Play.NoScriptError ();
	}

	/// <summary>
	/// Tolerance of 0.0001 for float products such as 0.8 times a rate.
	/// </summary>
	static bool Near (float a, float b) { return Math.Abs (a - b) < 1e-4f; }

	[Fact]
	public void ImpactPassives_BurnFreezeElectrifyExplodeAndPushWhatTheShotsHit ()
	{
		Play.ToLevel ();
		Monster z = Target ();
		float speed = z.CurrentStat.MoveSpeed.Value;
		// With no passive, 40 shots give neither damage over time nor a slowdown, so ShootUntil
		// returns false.
		Assert.False (ShootUntil (z, () => z.CurrentStat.Dot.Value > 0 || z.CurrentStat.MoveSpeed.Value < speed), "no effect without passives");

		Container ("Incendiary Rounds").GivePassif (Player);
		Assert.True (ShootUntil (z, () => z.CurrentStat.Dot.Value == 5 && z.fx_statEffect [(int)TypeEffect.Burning].activeSelf), "burn");

		PassifDelegateContainer.ClearOnNewGame ();
		Container ("Cryo Rounds").GivePassif (Player);
		// Move speed must be 0.6 times the value read before any shot, so 5 becomes 3.
		Assert.True (ShootUntil (z, () => Near (z.CurrentStat.MoveSpeed.Value, speed * 0.6f) && z.fx_statEffect [(int)TypeEffect.Fonzen].activeSelf), "freeze");

		PassifDelegateContainer.ClearOnNewGame ();
		Container ("Shock Rounds").GivePassif (Player);
		Assert.True (ShootUntil (z, () => Near (z.CurrentStat.DamageTaken.Factor, 1.1f) && z.fx_statEffect [(int)TypeEffect.Electrify].activeSelf), "electrify");

		PassifDelegateContainer.ClearOnNewGame ();
		Container ("Explosive Rounds").GivePassif (Player);
		Assert.True (ShootUntil (z, () => UnityEngine.Object.FindObjectsOfType<Transform> ().Any (t => t.name == "Explosion_PartSyst")), "explosion");

		PassifDelegateContainer.ClearOnNewGame ();
		Container ("Kinetic Rounds").GivePassif (Player);
		Assert.True (ShootUntil (z, () => z.GetComponent<Rigidbody> ().velocity.magnitude > 8), "push");
		Play.NoScriptError ();
	}

	[Fact]
	public void ShockRounds_ArcToEachMonsterBesideTheOneHit ()
	{
		Play.ToLevel ();
		Monster z = Target ();
		// Takes the first two monsters, inactive ones included, from the level grid's other rooms,
		// skipping empty cells and the end room.
		var beside = GameManager.gm.currentLevel.gridRoom.Cast<Room> ().Where (r => r != null && r.linkedRM != null && r.linkedRM.name != "EndRoom")
			.SelectMany (r => r.linkedRM.GetComponentsInChildren<Monster> (true)).Take (2).ToList ();
		for (int i = 0; i < 2; i++) {
			// Moves them into the target's room, out of their own hierarchy, 2 units to either
			// side in x, and activates them.
			beside [i].room = z.room;
			beside [i].transform.SetParent (null);
			beside [i].transform.position = z.transform.position + new Vector3 (i * 4 - 2, 0, 0);
			beside [i].gameObject.SetActive (true);
		}
		Container ("Shock Rounds").GivePassif (Player);
		// The electrified monsters spread it to each other, each spread with an arc of its own.
		Assert.True (ShootUntil (z, () => UnityEngine.Object.FindObjectsOfType<TrailElec> ().Length > 1));
		Play.NoScriptError ();
	}

	[Fact]
	public void HookPassives_HealOnDeathBoostMovesAndShots ()
	{
		Play.ToLevel ();
		Player_Move pm = Player;
		LivingStat b = pm.CurrentStat;
		Monster z = Target ();

		Container ("Adrenaline").GivePassif (pm);
		// Holding fire for two frames must raise move speed 1.2 times; 10 frames after release it
		// is back at b's value.
		Host.Press (KeyCode.Mouse0);
		Host.Step (2);
		Assert.True (Near (pm.CurrentStat.MoveSpeed.Value, b.MoveSpeed.Value * 1.2f));
		Host.Release (KeyCode.Mouse0);
		Host.Step (10);
		Assert.Equal (b.MoveSpeed.Value, pm.CurrentStat.MoveSpeed.Value);

		Container ("Run and Gun").GivePassif (pm);
		// Walking back with S must bring fire rate to 0.8 times, restored after release.
		Host.Press (KeyCode.S);
		Host.Step (2);
		Assert.True (Near (pm.CurrentStat.FireRate.Value, b.FireRate.Value * 0.8f));
		Host.Release (KeyCode.S);
		Host.Step (10);
		Assert.Equal (b.FireRate.Value, pm.CurrentStat.FireRate.Value);

		Container ("Prototype B").GivePassif (pm);
		// Console output is captured around one shot and restored in finally, so a failing shot
		// cannot leave Console redirected.
		TextWriter console = Console.Out;
		var written = new StringWriter ();
		Console.SetOut (written);
		try {
			Key (KeyCode.Mouse0);
		} finally {
			Console.SetOut (console);
		}
		Assert.Contains ("Salut ! BBBB_Proactif", written.ToString ());

		Container ("Blood Pact").GivePassif (pm);
		pm.life = 50;
		// With target life 1 the first hit kills; life must then go from 50 to 55 and damage taken
		// must read 5.
		z.life = 1;
		Assert.True (ShootUntil (z, () => z == null));
		Assert.Equal (55f, pm.life);
		Assert.Equal (5f, pm.CurrentStat.DamageTaken.Value);
		Play.NoScriptError ();
	}
}
