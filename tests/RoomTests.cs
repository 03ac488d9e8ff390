using System.Collections.Generic;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;

/// <summary>Level 1 of seed 3 and its rooms (200 units apart), entered as a door's teleport does.</summary>
static class Level
{
	public static GameObject Player { get { return GameManager.player; } }

	public static Player_Move Move { get { return GameManager.player.GetComponent<Player_Move> (); } }

	/// <summary>Into level 1; the monster bullets are looked up again, as the game does once per run.</summary>
	public static void Start ()
	{
		Play.ToLevel ();
		MonsterBulletManager.bulletSO = Resources.Load ("MBulletSO") as MonsterBulletList;
	}

	public static RoomManager Room (string name)
	{
		return GameObject.Find ("LevelContainer").GetComponentsInChildren<RoomManager> (true).First (r => r.name == name);
	}

	public static Monster[] Monsters (RoomManager room) { return room.enemyContainer.GetComponentsInChildren<Monster> (true); }

	/// <summary>Activates the room (as Door.tp does) and stands the player at that point of it.</summary>
	public static void Enter (RoomManager room, Vector3 local)
	{
		room.ActiveRoom (true);
		Player.transform.position = room.transform.position + local;
		Host.Step ();
	}

	/// <summary>Stands in front of the door facing it and walks (W) into it, until teleported or 30 frames.</summary>
	public static void WalkInto (Door door)
	{
		Vector3 from = door.transform.position + door.transform.forward * 3f - Vector3.up * 2f;
		Player.transform.position = from;
		Move.SetOrientation (Quaternion.LookRotation (-door.transform.forward).eulerAngles);
		Host.Press (KeyCode.W);
		for (int i = 0; i < 30 && Vector3.Distance (Player.transform.position, from) < 10f; i++)
			Host.Step ();
		Host.Release (KeyCode.W);
		Host.Step ();
	}

	public static void Tap (KeyCode key)
	{
		Host.Press (key);
		Host.Step ();
		Host.Release (key);
	}

	/// <summary>Every text shown while the frames run (queued events show one after another).</summary>
	public static HashSet<string> Watch (int frames)
	{
		var seen = new HashSet<string> ();
		for (int i = 0; i < frames; i++) {
			Host.Step ();
			seen.UnionWith (World.Screen ());
		}
		return seen;
	}

	public static float Music (string clip)
	{
		return Object.FindObjectsOfType<AudioSource> ().First (a => a.clip != null && a.clip.name == clip).volume;
	}
}

// J8 rooms and doors.
public class RoomTests
{
	[Fact]
	public void EnteringAMonsterRoomLocksAndWakesItClearingItUnlocksItAndItsDoorsTeleport ()
	{
		Level.Start ();
		Door toCrabs = Level.Room ("StartRoom").portes.First (d => d.target.parent.name == "CrabRoom");
		Level.WalkInto (toCrabs);
		RoomManager crabs = Level.Room ("CrabRoom");
		Assert.True (crabs.isCurrent);
		Assert.True (Vector3.Distance (Level.Player.transform.position, toCrabs.target.transform.position) < 4f);
		Assert.All (crabs.portes, d => Assert.True (d.locked));
		Assert.Equal (3, Level.Monsters (crabs).Length);
		Host.Step (60);
		Assert.All (Level.Monsters (crabs).OfType<Cancer2> (), m => Assert.IsType<CancerState> (m.mouvState));
		Assert.Equal (1f, Level.Music ("OSTBattle"), 2);
		Assert.Equal (0f, Level.Music ("OSTCalme"), 2);

		Level.Tap (KeyCode.K);
		var seen = Level.Watch (60);
		Assert.True (crabs.cleared);
		Assert.All (crabs.portes, d => Assert.False (d.locked));
		Assert.Contains (seen, t => t.StartsWith ("Room Cleared !") && t.Contains ("speed pts"));
		Assert.True (Object.FindObjectOfType<ScoreManager> ().score > 300);
		Assert.Equal (1f, Level.Music ("OSTCalme"), 2);

		Door toShark = crabs.portes.First (d => d.target.parent.name == "SharkRoom");
		Level.WalkInto (toShark);
		Assert.True (Level.Room ("SharkRoom").isCurrent);
		Assert.False (crabs.isCurrent);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheStartRoomClearsSilentlyDoorsWithoutTargetTurnRedAndALockedDoorStaysShut ()
	{
		Level.Start ();
		RoomManager start = Level.Room ("StartRoom");
		Assert.True (start.cleared);
		Assert.DoesNotContain (Level.Watch (5), t => t.StartsWith ("Room Cleared"));

		RoomManager control = Level.Room ("ControlRoom");
		List<Door> doors = control.propsContainer.GetComponentsInChildren<Door> ().Where (d => !d.isInGame).ToList ();
		Level.Enter (control, new Vector3 (0f, 1f, -6f));
		Door linked = doors.Single (d => d.target != null);
		Assert.Equal (new[] { linked }, control.portes);
		foreach (Door d in doors)
			Assert.Equal (d == linked ? Color.white : Color.red, d.transform.Find ("group_doors").GetComponent<MeshRenderer> ().material.GetColor ("_EmissionColor"));

		Assert.True (linked.locked);
		Level.WalkInto (linked);
		Assert.False (linked.opened);
		Assert.True (control.isCurrent);
		Play.NoScriptError ();
	}
}
