/*
 * Plays scripted encounters against each monster type and checks their movement, attacks, damage,
 * mutations, drops and the score they give. Each test loads a level with Play.ToLevel, picks a
 * room by name, places the player with Rooms.Enter, then steps frames while sampling state, and
 * ends with Play.NoScriptError. Damage to the player is read through Hurt as a loss from 150
 * combined life and armor. A test that sets life or armor by hand therefore shifts what Hurt
 * reports. Only, Bullets and Aim pick one exact monster or bullet type and turn the camera at a
 * point.
 */
using System.Collections.Generic;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

// J9 monsters, J11 monster death and loot.
public class MonsterTests
{
	/// <summary>
	/// Compares the exact type, so a derived type does not count; Single throws when the room holds
	/// none or more than one.
	/// </summary>
	static T Only<T> (RoomManager room) where T : Monster { return Rooms.Monsters (room).OfType<T> ().Single (m => m.GetType () == typeof(T)); }

	/// <summary>
	/// Combined life and armor below 150: life 100 with armor 40 reads 10.
	/// </summary>
	static float Hurt { get { return 150f - Rooms.Move.life - Rooms.Move.armor; } }

	/// <summary>
	/// Exact-type filter, so a bullet of a derived type is counted only under its own type.
	/// </summary>
	static List<T> Bullets<T> () where T : MonsterBullet { return Object.FindObjectsOfType<T> ().Where (b => b.GetType () == typeof(T)).ToList (); }

	[Fact]
	public void CrabsCrawlToThePlayerAndJumpOnItWhileCancerDistanceShootsFromItsPlace ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		Rooms.Enter (room, new Vector3 (0f, 1f, 4f));
		var crabs = Rooms.Monsters (room).OfType<Cancer2> ().ToList ();
		Vector3 from = crabs [0].transform.position;
		var seen = new HashSet<string> ();
		var hits = new HashSet<float> ();
		// Up to 250 frames, stopping once two different damage amounts are seen; the set keeps
		// each amount once, so repeated hits of one size count once.
		for (int i = 0; i < 250 && hits.Count < 2; i++) {
			float was = Hurt;
			Host.Step ();
			// States are recorded by their ToString text, and the strings asserted below are
			// compared against those texts.
			seen.UnionWith (crabs.Select (c => c.mouvState.ToString ()));
			// Only increases count as hits, so a heal between frames adds nothing.
			if (Hurt > was)
				hits.Add (Hurt - was);
		}
		Assert.Contains ("Void FollowPlayer()", seen);
		Assert.Contains ("Void OnAttackJump()", seen);
		// More than 2 units from its start shows the first crab moved.
		Assert.True (Vector3.Distance (from, crabs [0].transform.position) > 2f);
		// A crab's jump (10) and a forward bullet (8) of the CancerDistance, shot from where it stands.
		Assert.Equal (new[] { 8f, 10f }, hits.OrderBy (h => h));
		Play.NoScriptError ();
	}

	[Fact]
	public void DunkleosteusTurnsWindsUpAndChargesIntoThePlayerWhileTheZombieWanders ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("SharkRoom");
		Dunkleosteus shark = Only<Dunkleosteus> (room);
		ZombieWander zombie = Only<ZombieWander> (room);
		Vector3 zombieFrom = zombie.transform.position;
		Rooms.Enter (room, new Vector3 (-8f, 1f, 5f));
		var clips = new HashSet<string> ();
		float speed = 0f;
		// Stops at the first frame the player is hurt, so the clips and top speed cover only the
		// approach up to the hit.
		for (int i = 0; i < 250 && Hurt == 0f; i++) {
			Host.Step ();
			clips.UnionWith (shark.animator.GetCurrentAnimatorClipInfo (0).Select (c => c.clip.name));
			// Keeps the fastest velocity seen, which must be 15 to one decimal.
			speed = Mathf.Max (speed, shark.rb.velocity.magnitude);
		}
		Assert.Contains ("WindUp", clips);
		Assert.Contains ("Attack", clips);
		Assert.Equal (15f, speed, 1);
		Assert.Equal (25f, Hurt);
		Assert.True (Vector3.Distance (zombieFrom, zombie.transform.position) > 1f);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheSlowSharkTurnsGraduallyKeepsItsRushSpeedHurtsOncePerRushAndStaysPutWhenTouchedAfter ()
	{
		// Seed 7 gives the shark the LIFE mutation, checked next, whose move speed the mutation
		// test expects at 0.7 times the base.
		Play.ToLevel (seed: 7);
		RoomManager room = Room ("SharkRoom");
		Dunkleosteus shark = Only<Dunkleosteus> (room);
		Assert.Equal (MPassifType.LIFE, shark.mutationType);
		// Rooms.Enter takes a room-relative position, so the shark's offset from the room plus 8
		// along x and -2 along z puts the player beside it.
		Rooms.Enter (room, shark.transform.position - room.transform.position + new Vector3 (8f, 0f, -2f));
		Aim (shark.center.position);
		Host.Step (10);
		Vector3 toPlayer = Rooms.Player.transform.position - shark.transform.position;
		toPlayer.y = 0f;
		// Ten frames after the aim the shark must still face more than 45 degrees off, so its turn
		// is gradual.
		Assert.True (Vector3.Angle (shark.transform.forward, toPlayer) > 45f, "still turning");
		float speed = 0f;
		for (int i = 0; i < 250 && Hurt == 0f; i++) {
			// Speed is read before each step, so after the loop it holds the velocity of the frame
			// before the hit, not the bounce.
			speed = shark.rb.velocity.magnitude;
			Host.Step ();
		}
		// The rush keeps the slowed mutant's own speed up to the hit.
		Assert.InRange (speed, 10f, shark.CurrentStat.MoveSpeed.Value);
		// Bounced off the player, it is put in the shark's way again during the same rush.
		Host.Step (10);
		// Puts the player 1.6 units ahead along the shark's velocity; Hurt must stay at 25, one
		// hit per rush.
		Rooms.Player.transform.position = shark.transform.position + shark.rb.velocity.normalized * 1.6f;
		Host.Step (5);
		Assert.Equal (25f, Hurt);
		// Waits, at most 250 frames, until the shark's velocity is exactly zero before touching it
		// from the side.
		for (int i = 0; i < 250 && shark.rb.velocity != Vector3.zero; i++)
			Host.Step ();
		Rooms.Player.transform.position = shark.transform.position + Vector3.right * 1.4f;
		Host.Step (3);
		Assert.True (shark.rb.velocity.magnitude < .1f, "stays put");
		Play.NoScriptError ();
	}

	[Fact]
	public void TheFlyerHoversAndShootsForwardAndTheTurretTurnsAndShootsCurves ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("TurretRoom");
		FlyingMonster flyer = Only<FlyingMonster> (room);
		Turret turret = Only<Turret> (room);
		Rooms.Enter (room, new Vector3 (6f, 1f, -4f));
		int forward = 0, curve = 0;
		// Runs all 200 frames, keeping the largest count of each bullet kind alive in one frame,
		// and checks every frame that the flyer stays between 2.5 and 5.5 above the room.
		for (int i = 0; i < 200; i++) {
			Host.Step ();
			forward = Mathf.Max (forward, Bullets<MFowardBullet> ().Count);
			curve = Mathf.Max (curve, Bullets<MCurveBullet> ().Count);
			Assert.InRange (flyer.transform.position.y - room.transform.position.y, 2.5f, 5.5f);
		}
		Assert.True (forward > 0);
		Assert.True (curve >= 2);
		Vector3 toPlayer = Rooms.Player.transform.position - turret.transform.position;
		toPlayer.y = 0f;
		// y is zeroed so only the flat angle counts; the turret must point within 10 degrees of
		// the player.
		Assert.True (Vector3.Angle (toPlayer, turret.transform.forward) < 10f);
		Assert.True (Hurt > 0f);
		Play.NoScriptError ();
	}

	[Fact]
	public void AFlyerLeftMidChargeByThePlayersDeathPlaysItsAnimationsAtNormalSpeedAgain ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("TurretRoom");
		FlyingMonster flyer = Only<FlyingMonster> (room);
		// Shortens the flyer's charge time; the loop then waits, at most 100 frames, for its
		// animator speed to leave 1.
		flyer.GetComponent<ShootData> ().chargeTime = .25f;
		Rooms.Enter (room, new Vector3 (6f, 1f, -4f));
		for (int i = 0; i < 100 && flyer.animator.speed == 1f; i++)
			Host.Step ();
		Assert.Equal (2f, flyer.animator.speed);
		// 200 damage is more than the player's 150 points of life and armor, ending the player
		// while the flyer charges.
		Rooms.Move.takeDamage (200f, flyer);
		Host.Step (2);
		Assert.IsType<StartWander> (flyer.mouvState);
		Assert.Equal (1f, flyer.animator.speed);
		Play.NoScriptError ();
	}

	[Fact]
	public void HedgehogsJumpInArcsAndHurtOnContactAndTheShooterShootsArcsBetweenJumps ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("HedgehogRoom");
		Rooms.Enter (room, new Vector3 (0f, 1f, -8f));
		var hogs = new Monster[] { Only<Hellgehog> (room), Only<HellgehogShooter> (room) };
		// top starts at 0 and landed at 99 so the first Max and Min take real heights; landed is
		// only tracked once that hog has risen above 1.8, so it records a landing after a jump,
		// not the start height.
		float[] top = { 0f, 0f }, landed = { 99f, 99f };
		float sinceShot = 0f;
		int shots = 0, arcs = 0;
		for (int i = 0; i < 300; i++) {
			Host.Step ();
			for (int h = 0; h < 2; h++) {
				float y = hogs [h].transform.position.y - room.transform.position.y;
				top [h] = Mathf.Max (top [h], y);
				if (top [h] > 1.8f)
					landed [h] = Mathf.Min (landed [h], y);
			}
			// sinceShot holds the shooter's highest point since its last shot, so each shot needs
			// a height above 1 before it.
			sinceShot = Mathf.Max (sinceShot, hogs [1].transform.position.y - room.transform.position.y);
			// The shooter's brain holds the Shoot state for the one frame of its shot.
			if (hogs [1].attackState != null) {
				Assert.True (sinceShot > 1f, "a jump before each shot");
				sinceShot = 0f;
				shots++;
			}
			arcs = Mathf.Max (arcs, Bullets<MParabolicBullet> ().Count);
		}
		for (int h = 0; h < 2; h++) {
			Assert.InRange (top [h], 1.8f, 10f);
			Assert.True (landed [h] < .9f, hogs [h].name + " lands");
			Assert.True (hogs [h].rb.useGravity);
		}
		Assert.True (shots >= 3 && arcs > 0);
		// The modulo shows all loss came in whole multiples of the shooter's damage: with damage
		// 8, Hurt 16 passes and 10 fails.
		Assert.True (Hurt > 0f && Hurt % hogs [1].CurrentStat.FullComputeValue_DamagePrimary == 0f, "hurt by its bullets");
		foreach (Monster hog in hogs) {
			float was = Hurt;
			// Placed 0.9 units to the side for contact; one frame must add exactly that hog's
			// damage.
			Rooms.Player.transform.position = hog.transform.position + Vector3.right * .9f;
			Host.Step ();
			Assert.Equal (was + hog.CurrentStat.FullComputeValue_DamagePrimary, Hurt);
		}
		Play.NoScriptError ();
	}

	[Fact]
	public void TheEggTurretLaysEggsThatHurtThePlayerAndHatchCrabs ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("NestRoom");
		Rooms.Enter (room, new Vector3 (0f, 1f, -4f));
		bool egg = false;
		// Stops at the first frame a Cancer2 exists in the room, at most 150 frames; egg records
		// whether any egg bullet existed on the way.
		for (int i = 0; i < 150 && !Rooms.Monsters (room).OfType<Cancer2> ().Any (); i++) {
			Host.Step ();
			egg |= Bullets<MEggBullet> ().Count > 0;
		}
		Assert.True (egg);
		Cancer2 crab = Rooms.Monsters (room).OfType<Cancer2> ().Single ();
		Assert.Equal (MPassifType.SPEED, crab.mutationType);
		Assert.True (crab.transform.position.y - room.transform.position.y < 3f);
		Assert.True (Hurt > 0f);
		Play.NoScriptError ();
	}

	[Fact]
	public void ARestingMonsterWakesWhenThePlayerLooksAtItFromBehindButNotWhenTheyLookAway ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		CancerDistance m = Only<CancerDistance> (room);
		Rooms.Enter (room, new Vector3 (11f, 1f, 17f));
		// With orientation zero the player is not looking at the monster, which stays in
		// StartImmobile for 20 frames; aiming at it then clears mouvState within 2 frames.
		Rooms.Move.SetOrientation (Vector3.zero);
		Host.Step (20);
		Assert.IsType<StartImmobile> (m.mouvState);
		Aim (m.center.position);
		Host.Step (2);
		Assert.Null (m.mouvState);
		Play.NoScriptError ();
	}

	[Fact]
	public void ABulletThatHitsABarrelInFrontOfThePlayerBlowsItUp ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		CancerDistance m = Only<CancerDistance> (room);
		var barrel = room.GetComponentInChildren<rProp_ExplosiveBarrel> ();
		Vector3 behind = barrel.transform.position - m.transform.position;
		behind.y = 0f;
		// Puts the player 1.5 units past the barrel on the line from the monster, half a unit up
		// and room-relative, so the barrel sits between them.
		Rooms.Enter (room, barrel.transform.position + behind.normalized * 1.5f - room.transform.position + Vector3.up * .5f);
		Aim (m.center.position);
		// A destroyed Unity object compares false, so the loop ends as soon as the barrel is gone.
		for (int i = 0; i < 150 && barrel; i++)
			Host.Step ();
		Assert.False (barrel);
		Play.NoScriptError ();
	}

	[Fact]
	public void ARandomStartStateGivesTheMonstersADrawnStartState ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		foreach (Monster m in Rooms.Monsters (room))
			m.levelDesignData.startState = StartState.RANDOM;
		Rooms.Enter (room, new Vector3 (11f, 1f, 17f));
		Assert.Contains (Rooms.Monsters (room), m => m.mouvState is StartWander || m.mouvState is StartImmobile);
		Play.NoScriptError ();
	}

	[Fact]
	public void EachBulletKindDealsItsLaunchersDamageToThePlayer ()
	{
		Play.ToLevel ();
		// Each pair names a room and the exact monster type to test; the room is deactivated at
		// the end of each pass.
		var kinds = new[] { ("TurretRoom", typeof(FlyingMonster)), ("TurretRoom", typeof(Turret)), ("NestRoom", typeof(TurretEgg)) };
		foreach (var (name, type) in kinds) {
			RoomManager room = Room (name);
			Monster m = Rooms.Monsters (room).Single (x => x.GetType () == type);
			// Six units in front of the monster and one unit above the room floor.
			Vector3 at = m.transform.position + m.transform.forward * 6f;
			at.y = room.transform.position.y + 1f;
			Rooms.Enter (room, at - room.transform.position);
			Host.Step (30);
			// Clears every monster's states and destroys bullets in flight, so only the shot fired
			// below can land.
			foreach (Monster x in Rooms.Monsters (room)) {
				x.SetBrainState (null);
				x.SetAttackState (null);
				x.SetMouvState (null);
			}
			foreach (MonsterBullet b in Object.FindObjectsOfType<MonsterBullet> ())
				Object.Destroy (b.gameObject);
			Rooms.Player.transform.position = at;
			Host.Step (10);
			Rooms.Move.life = 100f;
			Rooms.Move.armor = 0f;
			var shoot = m.GetComponent<ShootData> ();
			// Zero spread and no anticipation send the shot straight at the player.
			shoot.distanceError = 0f;
			shoot.anticipationMax = 0f;
			shoot.Shoot (m, shoot.instantiateBullet (m));
			for (int i = 0; i < 100 && Rooms.Move.life == 100f; i++)
				Host.Step ();
			float per = m.CurrentStat.FullComputeValue_DamagePrimary;
			// One or two times the launcher's damage is accepted within 0.01: with damage 8, life
			// 92 or 84 passes.
			Assert.True (Mathf.Abs (100f - Rooms.Move.life - per) < .01f || Mathf.Abs (100f - Rooms.Move.life - 2 * per) < .01f, type.Name + " " + Rooms.Move.life);
			room.ActiveRoom (false);
		}
		Play.NoScriptError ();
	}

	[Fact]
	public void MutationsChangeColourSizeAndStats ()
	{
		Play.ToLevel ();
		var manager = GameManager.gm.GetComponent<MonsterManager> ();
		var monsters = new List<Monster> ();
		foreach (string name in new[] { "CrabRoom", "SharkRoom" }) {
			Rooms.Enter (Room (name), new Vector3 (0f, 1f, -20f));
			monsters.AddRange (Rooms.Monsters (Room (name)));
		}
		// Both rooms together must hold exactly these four mutation types, compared in enum order.
		Assert.Equal (new[] { MPassifType.NORMAL, MPassifType.SPEED, MPassifType.LIFE, MPassifType.EXPLODE }, monsters.Select (m => m.mutationType).Distinct ().OrderBy (t => t));
		var colour = new Dictionary<MPassifType, Color> { { MPassifType.NORMAL, manager.normalMutationColor }, { MPassifType.SPEED, manager.speedMutationColor },
			{ MPassifType.LIFE, manager.LifeMutationColor }, { MPassifType.EXPLODE, manager.explodeMutationColor } };
		foreach (Monster m in monsters) {
			MPassifType t = m.mutationType;
			Assert.Equal (colour [t], m.GetComponent<SmoothIllumin> ().illuminColor);
			// Expected per mutation: scale 0.8 for SPEED, 1.2 for LIFE, else 1; move speed 1.5
			// times for SPEED and 0.7 for LIFE; life 1.5 times base for LIFE only.
			Assert.Equal (t == MPassifType.SPEED ? .8f : t == MPassifType.LIFE ? 1.2f : 1f, m.transform.localScale.x, 3);
			Assert.Equal (m.m_statBase.MoveSpeed.Value * (t == MPassifType.SPEED ? 1.5f : t == MPassifType.LIFE ? .7f : 1f), m.CurrentStat.MoveSpeed.Value, 3);
			Assert.Equal (m.m_statBase.MaxLife.Value * (t == MPassifType.LIFE ? 1.5f : 1f), m.life, 3);
			Texture tex = m.GetComponent<MeshRenderer> ().material.GetTexture ("_MainTex");
			// Texture names are checked only for mutated crabs and sharks: a LIFE crab must use
			// cancerlife.
			if (t != MPassifType.NORMAL && (m is Cancer2 || m is Dunkleosteus))
				Assert.Equal ((m is Cancer2 ? "cancer" : "rusher") + t.ToString ().ToLower (), tex.name);
		}
		Play.NoScriptError ();
	}

	[Fact]
	public void TheNextLevelMakesTheSameMonstersStronger ()
	{
		Play.ToLevel ();
		RoomManager end = Room ("EndRoom");
		Rooms.Enter (end, new Vector3 (0f, 1f, -4f));
		Rooms.Tap (KeyCode.K);
		Host.Step (5);
		Monster before = Rooms.Monsters (Room ("CrabRoom")).First ();
		// Read on level 1 before the teleport; on level 2 the first monster of that room must have
		// 1.5 times each, so 40 life becomes 60.
		float life = before.life, damage = before.m_statBase.DamagePrimary.Value;
		Rooms.Player.transform.position = end.tpLevel.transform.position;
		Host.Step (3);
		Assert.Equal (2, GameManager.levelIndex);
		Monster after = Rooms.Monsters (Room ("CrabRoom")).First ();
		Assert.Equal (before.mutationType, after.mutationType);
		Assert.Equal (life * 1.5f, after.life, 3);
		Assert.Equal (life * 1.5f, after.CurrentStat.MaxLife.Value, 3);
		Assert.Equal (damage * 1.5f, after.CurrentStat.FullComputeValue_DamagePrimary, 3);
		Play.NoScriptError ();
	}

	static void Aim (Vector3 target)
	{
		// LookRotation gives pitch in 0 to 360; values above 180 are made negative, so 350 becomes
		// -10, the form SetOrientation is given here.
		Vector3 e = Quaternion.LookRotation (target - Camera.main.transform.position).eulerAngles;
		Rooms.Move.SetOrientation (new Vector3 (e.x > 180f ? e.x - 360f : e.x, e.y, 0f));
	}

	[Fact]
	public void KillsGiveTheKillEventScoreAStreakOfFiveAndAMultiKill ()
	{
		Play.ToLevel ();
		var score = Object.FindObjectOfType<ScoreManager> ();
		RoomManager shark = Room ("SharkRoom");
		Rooms.Enter (shark, new Vector3 (0f, 1f, -4f));
		ZombieWander zombie = Only<ZombieWander> (shark);
		Host.Press (KeyCode.Mouse0);
		// Fire stays held while the aim is refreshed every frame, since the zombie moves; at most
		// 100 frames.
		for (int i = 0; i < 100 && zombie; i++) {
			Aim (zombie.center.position);
			Host.Step ();
		}
		Host.Release (KeyCode.Mouse0);
		Assert.False (zombie);
		Host.Step (20);
		// One kill alone scores 100.
		Assert.Equal (100f, score.score);
		Assert.True (GameObject.Find ("Enemy Killed").GetComponent<Animation> ().isPlaying);

		Rooms.Tap (KeyCode.K);
		Host.Step ();
		Rooms.Enter (Room ("CrabRoom"), new Vector3 (0f, 1f, -4f));
		Rooms.Tap (KeyCode.K);
		var seen = Rooms.Watch (400);
		Assert.Contains (seen, t => t.StartsWith ("Kill Streak!") && t.Contains ("+ 5"));
		Assert.Contains ("MultiKill : 5", seen);
		// Each event's points once: five kills, the streak, the multi-kill and both rooms' speed points.
		int speed = seen.Where (t => t.Contains ("speed pts")).Sum (t => int.Parse (t.Split ('+') [1].Split (' ') [1]));
		Assert.Equal (5 * 100 + 500 + 300 + speed, score.score);
		Play.NoScriptError ();
	}

	[Fact]
	public void EggsAndCratesDropACrabLifeOrArmorAndOnlyExplodeMutantsBlowUp ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		Rooms.Enter (room, new Vector3 (0f, 1f, -18f));
		var eggs = room.GetComponentsInChildren<PopCancerConsummable> ();
		// Chances of 100 and 0 make the first egg always release a crab and the second drop life
		// instead.
		eggs [0].cancerPopChances = 100f;
		eggs [1].cancerPopChances = 0f;
		eggs [1].lifePopChance = 100f;
		foreach (var egg in eggs)
			egg.GetComponent<Prop> ().takeDamage (Vector3.zero, egg.transform.position, 10f);
		Host.Step (2);
		Assert.Empty (room.GetComponentsInChildren<PopCancerConsummable> ());
		Assert.Equal (4, Rooms.Monsters (room).Length);
		Assert.Single (Object.FindObjectsOfType<Loot> (), l => l.name == "LootLife(Clone)");

		RoomManager shark = Room ("SharkRoom");
		Dunkleosteus exploder = Only<Dunkleosteus> (shark);
		ZombieWander plain = Only<ZombieWander> (shark);
		Assert.Equal (MPassifType.EXPLODE, exploder.mutationType);
		Assert.Equal (MPassifType.SPEED, plain.mutationType);
		Rooms.Enter (shark, new Vector3 (0f, 1f, -20f));
		// With armor at 0 any blast shows on life: 100 after the SPEED zombie's death means no
		// blast, and 90 to 99.5 after the EXPLODE shark's means one.
		Rooms.Move.armor = 0f;
		Rooms.Player.transform.position = plain.transform.position + Vector3.right * 1.5f;
		plain.Death ();
		Host.Step (2);
		Assert.Equal (100f, Rooms.Move.life);
		Rooms.Player.transform.position = exploder.transform.position + Vector3.right * 1.5f;
		exploder.Death ();
		Host.Step (2);
		Assert.InRange (Rooms.Move.life, 90f, 99.5f);
		Play.NoScriptError ();
	}

	[Fact]
	public void WalkingOverPickupsAddsLifeArmorAndMoneyUnlessFull ()
	{
		Play.ToLevel ();
		RoomManager start = Room ("StartRoom");
		Loot coin = start.GetComponentsInChildren<Loot> ().First ();
		WalkOver (coin.transform.position);
		Assert.False (coin);
		Assert.Contains ("5", World.Screen ());

		// Each pickup is tried at full life 100 and armor 50, where it must stay, and hurt at 60
		// and 10, where it must be taken: life goes 60 to 85 and armor 10 to 35, 25 each.
		foreach (var (prefab, hurt) in new[] { ("LootLife", false), ("LootLife", true), ("LootArmor", false), ("LootArmor", true) }) {
			Rooms.Move.life = hurt ? 60f : 100f;
			Rooms.Move.armor = hurt ? 10f : 50f;
			var crate = start.GetComponentInChildren<PopConsummable> ();
			// Spawned 6 units east of the start room centre and half a unit up, from the crate's
			// own life or armor prefab.
			GameObject loot = Object.Instantiate (prefab == "LootLife" ? crate.life : crate.armor, start.transform.position + new Vector3 (6f, .5f, 0f), Quaternion.identity);
			Host.Step ();
			WalkOver (loot.transform.position);
			Assert.Equal (hurt, !loot);
			if (prefab == "LootLife")
				Assert.Equal (hurt ? 85f : 100f, Rooms.Move.life);
			else
				Assert.Equal (hurt ? 35f : 50f, Rooms.Move.armor);
			// A pickup left lying at full stats is destroyed so the next pass cannot walk over it.
			if (loot)
				Object.Destroy (loot);
		}
		Play.NoScriptError ();
	}

	/// <summary>From 3 units south of the point, walks north (W) over it.</summary>
	static void WalkOver (Vector3 at)
	{
		// Height is forced to 1 whatever the point's height; orientation zero faces +z, and 12
		// frames of W must cover the 3 units.
		Rooms.Player.transform.position = new Vector3 (at.x, 1f, at.z - 3f);
		Rooms.Move.SetOrientation (Vector3.zero);
		Host.Press (KeyCode.W);
		Host.Step (12);
		Host.Release (KeyCode.W);
		Host.Step (2);
	}
}
