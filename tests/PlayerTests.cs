/*
 * Covers starting a run, walking, turning, jumping, dashing, crouching and punching by pressing
 * keys and moving the mouse through Host, then checking the player's transform, rigidbody,
 * capsule, camera, audio and HUD. Each test enters level 1 with Play.ToLevel and ends with
 * Play.NoScriptError. Bring moves a monster from another generated room into the start room for
 * the punch tests. Playing and Layout reduce the playing clips and the room placement to strings
 * for comparison. Frame counts assume 0.02 s per step.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

// J3 start a run (the player's side), J4 move, J5 punch.
public class PlayerTests
{
	/// <summary>The first monster of that kind in the level's rooms, brought into the start room at an offset
	/// in the player's frame, on its own floor height, and woken.</summary>
	internal static T Bring<T> (Vector3 offset) where T : Monster
	{
		Transform p = GameManager.player.transform;
		// The grid holds Room cells; linkedRM is the scene object that owns the monsters and
		// bounds.
		RoomManager start = GameManager.gm.currentLevel.GetStartingRoom ().linkedRM;
		// Empty cells and cells without a manager are skipped, and inactive children are included
		// because monsters in rooms not yet entered are disabled; First throws if the level has no
		// monster of type T.
		T m = GameManager.gm.currentLevel.gridRoom.Cast<Room> ().Where (r => r != null && r.linkedRM != null)
			.SelectMany (r => r.linkedRM.GetComponentsInChildren<T> (true)).First ();
		// Reassigned so the monster acts as part of the start room the player is in.
		m.room = start;
		// Detached so it no longer follows or deactivates with its original room.
		m.transform.SetParent (null);
		// The monster keeps its own height, and the offset is turned into the player's frame, so
		// (0,0,2) means 2 units ahead of the player.
		m.transform.position = new Vector3 (p.position.x, m.transform.position.y, p.position.z) + p.rotation * offset;
		m.gameObject.SetActive (true);
		// One frame lets the woken monster run its enable and first update.
		Host.Step ();
		return m;
	}

	static string Playing () { return string.Join (",", Object.FindObjectsOfType<AudioSource> ().Where (a => a.isPlaying).Select (a => a.clip.name)); }

	static string Layout ()
	{
		// Distinct keeps each manager once even if several cells point to it, and name plus
		// position fixes the layout for seed comparisons.
		return string.Join (";", GameManager.gm.currentLevel.gridRoom.Cast<Room> ().Where (r => r != null && r.linkedRM != null)
			.Select (r => r.linkedRM).Distinct ().Select (rm => rm.name + rm.transform.position));
	}

	[Fact]
	public void TheRunStartsWithThePlayerInTheStartRoomTheChosenWeaponsTheHudAndTheMusic ()
	{
		Play.ToLevel ("Shotgun", "GrenadeLauncher");
		Host.Step ();
		Transform start = GameManager.gm.currentLevel.GetStartingRoom ().linkedRM.transform;
		Transform p = GameManager.player.transform;
		// roomBounds is local to the room, so the player's position is first made relative to it.
		Assert.True (start.GetComponent<RoomManager> ().roomBounds.Contains (p.position - start.position));
		var weapons = p.GetComponentInChildren<Weapon_base> ();
		Assert.IsType<Shotgun_scrp> (weapons.Primary_weap);
		Assert.IsType<GrenadeLauncher_scrp> (weapons.Secondary_weap);
		Assert.Same (weapons.transform, weapons.Primary_weap.transform.parent);
		// Life, armor, money, ammo and magazine, the run's time, the score and the level's event.
		var screen = World.Screen ();
		// Index 5 is the run's clock, which keeps changing, so it is skipped here and checked by
		// pattern below.
		Assert.Equal (new[] { "100", "50", "0", "8", "8", "0", "Level 1" }, screen.Where ((t, i) => i != 5));
		Assert.Matches (new Regex (@"^\d\d:\d\d:\d\d$"), screen [5]);
		// Looping, playing sources are keyed by clip name; ToDictionary throws if two share a
		// clip.
		var music = Object.FindObjectsOfType<AudioSource> ().Where (a => a.loop && a.isPlaying).ToDictionary (a => a.clip.name);
		Assert.Equal (1f, music ["OSTCalme"].volume);
		Assert.Equal (0f, music ["OSTBattle"].volume);
		Play.NoScriptError ();
	}

	[Fact]
	public void WithoutAChoiceTheRunTakesTheDefaultWeaponsAndTheSameSeedGivesTheSameLevel ()
	{
		Play.ToLevel ("LaserGun", "Bumper", 7);
		string level = Layout ();
		// The same seed is restarted, the chosen weapons are cleared and the level scene is loaded
		// directly, skipping the loadout menu.
		Play.Start (7);
		GameManager.primary = GameManager.secondary = null;
		Host.LoadScene ("scene");
		Host.Step ();
		Assert.Equal (level, Layout ());
		var weapons = GameManager.player.GetComponentInChildren<Weapon_base> ();
		Assert.IsType<AssaultRifle_scrp> (weapons.Primary_weap);
		Assert.IsType<RocketLauncher_scrp> (weapons.Secondary_weap);
		// A different seed has to produce a different layout.
		Play.ToLevel ("LaserGun", "Bumper", 8);
		Assert.NotEqual (level, Layout ());
		Play.NoScriptError ();
	}

	[Fact]
	public void WalkTurnJumpAndDoubleJump ()
	{
		Play.ToLevel ();
		Transform p = GameManager.player.transform;
		Rigidbody body = p.GetComponent<Rigidbody> ();
		Host.Step (5);
		Vector3 from = p.position;
		Key (KeyCode.W, 25);
		// Move speed 150, scaled by 10, times the step: 30 units a second.
		Assert.Equal (from.z + 25 * 0.02f * Player.CurrentStat.MoveSpeed.Value * 0.02f, p.position.z, 1);
		Assert.Equal (from.x, p.position.x, 2);

		// 80 / 60 degrees a unit of mouse: the body turns and the view looks the way it walks.
		Host.MoveMouse (45, 0);
		Host.Step (2);
		// The mouse scale is 80/60, so 45 units turn the body 45 × 4/3 = 60°.
		Assert.Equal (60f, p.eulerAngles.y, 1);
		Assert.Equal (60f, Camera.main.transform.eulerAngles.y, 1);
		from = p.position;
		Key (KeyCode.W, 10);
		Vector3 walked = p.position - from;
		// The walked vector's heading, atan2(x, z), matches the 60° yaw, so W moves along the
		// view.
		Assert.Equal (60f, (float)System.Math.Atan2 (walked.x, walked.z) * Mathf.Rad2Deg, 1);
		for (int i = 0; i < 3; i++) {
			Host.MoveMouse (0, 40);
			Host.Step ();
		}
		// Three moves of 40 would ask for 160°, but the pitch stops at 270 (straight up).
		Assert.Equal (270f, Camera.main.transform.localEulerAngles.x, 1);
		Host.MoveMouse (0, -30);
		Host.Step ();
		// 30 units downward give 40°, taking the pitch from 270 to 310.
		Assert.Equal (310f, Camera.main.transform.localEulerAngles.x, 1);

		float ground = p.position.y;
		Key (KeyCode.Space);
		Assert.True (body.velocity.y > 0f && p.position.y > ground);
		Host.Step (10);
		Key (KeyCode.Space);
		// The second jump sets vy to 15 × 1.2 = 18, less one step of gravity: 18 − 0.02 × 29.81 ≈
		// 17.40.
		Assert.Equal (15f * 1.2f - 0.02f * 29.81f, body.velocity.y, 1);
		// The double jump's smoke plays at the feet.
		Assert.Equal (-1f, p.Find ("JUMP_SMOKE").localPosition.y, 2);
		Host.Step (5);
		float vy = body.velocity.y;
		Key (KeyCode.Space);
		// A third press gives no lift, so only two jumps are allowed in the air.
		Assert.True (body.velocity.y < vy);
		Host.Step (100);
		Assert.Equal (ground, p.position.y, 1);
		Play.NoScriptError ();
	}

	[Fact]
	public void DashCrouchTorchTauntAndUnblock ()
	{
		Play.ToLevel ();
		Transform p = GameManager.player.transform, cam = Camera.main.transform;
		Rigidbody body = p.GetComponent<Rigidbody> ();
		var capsule = p.GetComponent<CapsuleCollider> ();
		Host.Step (5);
		Key (KeyCode.LeftShift);
		// The player faces +z, so the dash is a pure 35 along z.
		Assert.Equal (new Vector3 (0f, 0f, 35f), body.velocity);
		Host.Step (27);
		Assert.Equal (Vector3.zero, body.velocity);
		// The cooldown (1 s from the dash's start) is not over yet.
		Key (KeyCode.LeftShift);
		Assert.Equal (Vector3.zero, body.velocity);
		// Key spends 2 frames, so this third dash comes 2 + 27 + 2 + 23 = 54 frames after the
		// first (1.08 s), past the cooldown; the blocked one came at 29 frames (0.58 s).
		Host.Step (23);
		Key (KeyCode.LeftShift);
		Assert.Equal (35f, body.velocity.magnitude, 2);
		// N stops the dash and gives the keys back.
		Key (KeyCode.N);
		Assert.Equal (Vector3.zero, body.velocity);

		Host.Press (KeyCode.LeftControl);
		Host.Step (30);
		Assert.Equal (1f, capsule.height);
		// Crouched, the camera drops from 0.8 above the player's origin to −0.2.
		Assert.Equal (-0.2f, cam.position.y - p.position.y, 2);
		// Crouched, it walks at the crouch speed: 80, scaled by 10, times the step: 16 units a second.
		Vector3 from = p.position;
		Key (KeyCode.S, 25);
		// 25 frames backward at 16 units a second move 8 units toward −z.
		Assert.Equal (from.z - 25 * 0.02f * 16f, p.position.z, 1);
		Host.Release (KeyCode.LeftControl);
		Host.Step (30);
		Assert.Equal (2f, capsule.height);
		Assert.Equal (0.8f, cam.position.y - p.position.y, 2);

		Key (KeyCode.T);
		Assert.True (Player.torchLight.activeSelf);
		Key (KeyCode.T);
		Assert.False (Player.torchLight.activeSelf);
		Key (KeyCode.A);
		// One taunt voice clip is playing after A.
		Assert.Single (Playing ().Split (','), s => s.StartsWith ("v_taunt"));
		// The taunt leaves no mark where the view points.
		Assert.DoesNotContain (Object.FindObjectsOfType<DecalInfo> (), d => d.Timer > 0f);
		// Another taunt waits for the first one's second.
		Key (KeyCode.A);
		// Still one, so the second press did not start another.
		Assert.Single (Playing ().Split (','), s => s.StartsWith ("v_taunt"));
		Play.NoScriptError ();
	}

	[Fact]
	public void CrouchingUnderALowCeilingStaysDownUntilItIsClear ()
	{
		Play.ToLevel ();
		Transform p = GameManager.player.transform;
		Host.Step (5);
		Host.Press (KeyCode.LeftControl);
		Host.Step (30);
		Host.Release (KeyCode.LeftControl);
		GameObject beam = new GameObject ("Beam");
		beam.AddComponent<BoxCollider> ().size = new Vector3 (4f, 0.2f, 4f);
		// The beam sits 1.2 above the crouched player, inside the room a standing capsule of
		// height 2 would need.
		beam.transform.position = p.position + Vector3.up * 1.2f;
		Host.Step (30);
		Assert.Equal (1f, p.GetComponent<CapsuleCollider> ().height);
		// Destroy applies at the end of the frame, and the 30 steps after it give time to stand.
		Object.Destroy (beam);
		Host.Step (30);
		Assert.Equal (2f, p.GetComponent<CapsuleCollider> ().height);
		Play.NoScriptError ();
	}

	[Fact]
	public void FPunchesTheLivingInFrontPushesItAndFiresTheHitAndImpactHooks ()
	{
		Play.ToLevel ();
		var monster = Bring<ZombieWander> (new Vector3 (0f, 0f, 2f));
		int impacts = 0, contacts = 0;
		// Only impacts on this monster are counted, but contacts are counted from any source.
		PassifDelegateContainer.Instance.OnImpacte += (info, effects) => impacts += info.impacted == monster.gameObject ? 1 : 0;
		PassifDelegateContainer.Instance.OnContactFighting += () => contacts++;
		// Life and armor are summed so the check holds whichever one takes the hit.
		float health = monster.life + monster.armor, z = monster.transform.position.z;
		// Expected loss: the player's melee damage times the monster's damage-taken factor, plus
		// its flat damage-taken value.
		float damage = Player.CurrentStat.FullComputeValue_DamageCAC * monster.CurrentStat.DamageTaken.Factor + monster.CurrentStat.DamageTaken.Value;
		Key (KeyCode.F);
		// The hit lands some frames after the key; this waits up to 40 frames for health to
		// change.
		for (int i = 0; i < 40 && monster.life + monster.armor == health; i++)
			Host.Step ();
		Assert.True (Play.Find<Animation> ("Hit Marker").isPlaying);
		Host.Step (10);
		Assert.Equal (health - damage, monster.life + monster.armor, 2);
		// The punch pushes the monster more than 1 unit further along +z, away from the player.
		Assert.True (monster.transform.position.z > z + 1f);
		Assert.Equal (1, impacts);
		Assert.Equal (1, contacts);
		Play.NoScriptError ();
	}

	[Fact]
	public void APunchLandingWhileTheBrokenShieldShakesTheViewShakesItAroundItsRestingPlace ()
	{
		Play.ToLevel ();
		Player_Move pm = Player;
		CameraShake shake = pm.GetComponent<CameraShake> ();
		Vector3 rest = Camera.main.transform.localPosition;
		Key (KeyCode.F);
		Host.Step (15);
		// The broken shield shakes the view by 1; the punch lands during that shake and shakes it by 0.5.
		pm.armor = 1f;
		pm.takeDamage (5f, null);
		int punchFrames = 0;
		for (int i = 0; i < 30; i++) {
			Host.Step ();
			// Frames with amount 0.5 and time left belong to the punch's shake, and each must stay
			// within 0.5 of the resting spot.
			if (shake.shakeAmount == 0.5f && shake.shakeDuration > 0f) {
				punchFrames++;
				Assert.InRange ((Camera.main.transform.localPosition - rest).magnitude, 0f, 0.5f);
			}
		}
		Assert.True (punchFrames > 3);
		Play.NoScriptError ();
	}

	[Fact]
	public void APunchMissesWhatIsOutOfItsBoxAndBlocksTheGunUntilTheArmIsBack ()
	{
		Play.ToLevel ();
		// Three units behind the player, the monster lies outside the punch's box.
		var monster = Bring<ZombieWander> (new Vector3 (0f, 0f, -3f));
		float health = monster.life + monster.armor;
		var gun = GameManager.player.GetComponentInChildren<Weapon_base> ().Primary_weap;
		Key (KeyCode.F);
		Host.Press (KeyCode.Mouse0);
		Host.Step (40);
		Assert.Equal (health, monster.life + monster.armor);
		// Fire is held during the punch, yet the magazine stays full, so the gun is blocked.
		Assert.Equal (gun.AmmoPerMagazine, gun.ActualAmmo);
		Host.Step (60);
		// Once the arm is back, the held trigger fires.
		Assert.True (gun.ActualAmmo < gun.AmmoPerMagazine);
		Play.NoScriptError ();
	}
}
