using System.Collections.Generic;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Level 1 of seed 3 and its rooms (200 units apart), entered as a door's teleport does.</summary>
static class Rooms
{
	public static GameObject Player { get { return GameManager.player; } }

	public static Player_Move Move { get { return GameManager.player.GetComponent<Player_Move> (); } }

	public static Monster[] Monsters (RoomManager room) { return room.enemyContainer.GetComponentsInChildren<Monster> (true); }

	/// <summary>Activates the room (as Door.tp does) and stands the player at that point of it.</summary>
	public static void Enter (RoomManager room, Vector3 local)
	{
		room.ActiveRoom (true);
		Player.transform.position = room.transform.position + local;
		Host.Step ();
	}

	/// <summary>Stands in front of the door facing it (turned by yaw degrees) and walks (W) into it, until teleported or 30 frames.</summary>
	public static void WalkInto (Door door, float yaw = 0f)
	{
		Vector3 from = door.transform.position + door.transform.forward * 3f - Vector3.up * 2f;
		Player.transform.position = from;
		Move.SetOrientation (Quaternion.LookRotation (-door.transform.forward).eulerAngles + Vector3.up * yaw);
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
		Play.ToLevel ();
		Door toCrabs = Room ("StartRoom").portes.First (d => d.target.parent.name == "CrabRoom");
		RoomManager crabs = Room ("CrabRoom");
		// An object that is no monster among the room's spawners.
		new GameObject ("Marker").transform.SetParent (crabs.enemyContainer.transform);
		// Entered turned 20 degrees to the left: the player leaves the linked door turned the same way.
		Rooms.WalkInto (toCrabs, -20f);
		Assert.True (crabs.isCurrent);
		Assert.True (Vector3.Distance (Rooms.Player.transform.position, toCrabs.target.transform.position) < 4f);
		Assert.Equal (-20f, (Camera.main.GetComponent<Camera_Move> ().CurrentRot.y - toCrabs.target.transform.eulerAngles.y + 540f) % 360f - 180f, 0);
		Assert.All (crabs.portes, d => Assert.True (d.locked));
		Assert.Equal (3, Rooms.Monsters (crabs).Length);
		Host.Step (60);
		Assert.All (Rooms.Monsters (crabs).OfType<Cancer2> (), m => Assert.IsType<CancerState> (m.mouvState));
		Assert.Equal (1f, Rooms.Music ("OSTBattle"), 2);
		Assert.Equal (0f, Rooms.Music ("OSTCalme"), 2);

		Rooms.Tap (KeyCode.K);
		var seen = Rooms.Watch (60);
		Assert.True (crabs.cleared);
		Assert.All (crabs.portes, d => Assert.False (d.locked));
		Assert.Contains (seen, t => t.StartsWith ("Room Cleared !") && t.Contains ("speed pts"));
		Assert.True (Object.FindObjectOfType<ScoreManager> ().score > 300);
		Assert.Equal (1f, Rooms.Music ("OSTCalme"), 2);

		Door toShark = crabs.portes.First (d => d.target.parent.name == "SharkRoom");
		Rooms.WalkInto (toShark);
		Assert.True (Room ("SharkRoom").isCurrent);
		Assert.False (crabs.isCurrent);
		Play.NoScriptError ();
	}

	[Fact]
	public void TheStartRoomClearsSilentlyDoorsWithoutTargetTurnRedAndALockedDoorStaysShut ()
	{
		Play.ToLevel ();
		RoomManager start = Room ("StartRoom");
		Assert.True (start.cleared);
		Assert.DoesNotContain (Rooms.Watch (5), t => t.StartsWith ("Room Cleared"));

		RoomManager control = Room ("ControlRoom");
		List<Door> doors = control.propsContainer.GetComponentsInChildren<Door> ().Where (d => !d.isInGame).ToList ();
		Rooms.Enter (control, new Vector3 (0f, 1f, -6f));
		Door linked = doors.Single (d => d.target != null);
		Assert.Equal (new[] { linked }, control.portes);
		foreach (Door d in doors)
			Assert.Equal (d == linked ? Color.white : Color.red, d.transform.Find ("group_doors").GetComponent<MeshRenderer> ().material.GetColor ("_EmissionColor"));

		Assert.True (linked.locked);
		Rooms.WalkInto (linked);
		Assert.False (linked.opened);
		Assert.True (control.isCurrent);
		Play.NoScriptError ();
	}
}
