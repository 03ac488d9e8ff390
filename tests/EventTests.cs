/*
 * Exercises level events and traps by stepping the running level through Host and pressing keys: a
 * switch used with E spawns its hidden monster into the room's enemy container, opens its door and
 * slides an object, trigger zones and door switches run their event when walked into, a segment
 * door opens while the player is near, and beam and flame traps, barrels and props react to the
 * player or to shots. Each test enters a room by name through Enter and reads door state from the
 * door mesh's emission color. Random.InitState, called before entering the control room, fixes
 * whether its door switch starts locked.
 */
using System;
using System.Linq;
using System.Reflection;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>J14: level events (switches, trigger zones, door switches, segment doors); J15: traps and props.</summary>
public class EventTests
{
	/// <summary>Puts the player in the middle of a room, made active first as a door does; its monsters can be taken out first.</summary>
	static RoomManager Enter (string name, bool noMonsters = false)
	{
		RoomManager r = Room (name);
		// DestroyImmediate removes the monsters at once, before ActiveRoom runs below, so the
		// activated room starts without them; Destroy would wait for the end of the frame.
		if (noMonsters)
			foreach (Monster m in r.enemyContainer.GetComponentsInChildren<Monster> (true))
				UnityEngine.Object.DestroyImmediate (m.gameObject);
		r.ActiveRoom (true);
		GameManager.player.transform.position = r.transform.position + Vector3.up;
		Host.Step (2);
		return r;
	}

	/// <summary>
	/// Orange marks a gate that a switch still has to open, white an open or unlocked gate and red
	/// a locked one, as the tests below assert.
	/// </summary>
	static Color DoorColor (Door d) { return d.transform.Find ("group_doors").GetComponent<MeshRenderer> ().material.GetColor ("_EmissionColor"); }

	/// <summary>
	/// Reads a private instance field by name; a wrong name makes GetField return null and the call
	/// throw.
	/// </summary>
	static T Field<T> (object o, string name) { return (T)o.GetType ().GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (o); }

	static readonly Color Orange = new Color (1f, 0.5f, 0f);

	[Fact]
	public void Switch_E_SpawnsItsMonster_OpensItsDoor_MovesItsObject ()
	{
		Play.ToLevel ();
		RoomManager room = Enter ("ControlRoom");
		SwitchEvent sw = room.GetComponentInChildren<SwitchEvent> ();
		DoorEvent gate = sw.Doors [0].doorTarget;
		GameObject spawned = sw.monsterSpawner [0];
		Transform moved = sw.movableObjects [0].targetObject.transform;
		float y = moved.localPosition.y;
		Assert.True (gate.locked);
		Assert.Equal (Orange, DoorColor (gate));
		Assert.False (spawned.activeSelf);

		PassiveTests.Face (sw.transform.position, 2.5f);
		Assert.True (OnScreen ("Press [E] to Interact"));
		Key (KeyCode.E);
		Assert.False (gate.locked);
		Assert.True (gate.opened);
		Assert.Equal (Color.white, DoorColor (gate));
		Assert.True (spawned.activeSelf);
		Assert.Same (room.enemyContainer.transform, spawned.transform.parent);
		int monsters = room.enemyContainer.GetComponentsInChildren<Monster> ().Length;
		// After 73 frames the object is about 1 unit up and after 80 more it rests at 2, so it
		// slides there over time rather than jumping.
		Host.Step (73);
		Assert.InRange (moved.localPosition.y, y + .9f, y + 1.1f);
		Host.Step (80);
		Assert.Equal (y + 2, moved.localPosition.y, 3);

		// Facing the used switch again shows no prompt and E spawns nothing more: the switch works
		// once.
		PassiveTests.Face (sw.transform.position, 2.5f);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Key (KeyCode.E);
		Assert.Equal (monsters, room.enemyContainer.GetComponentsInChildren<Monster> ().Length);
		Play.NoScriptError ();
	}

	[Fact]
	public void TriggerZone_WalkedInto_SpawnsItsMonster_LocksItsDoor ()
	{
		Play.ToLevel ();
		RoomManager room = Enter ("NestRoom");
		TriggerEvent zone = room.GetComponentInChildren<TriggerEvent> ();
		DoorEvent gate = zone.Doors [0].doorTarget;
		GameObject spawned = zone.monsterSpawner [0];
		Assert.False (gate.locked);
		Assert.Equal (Color.white, DoorColor (gate));
		Assert.False (spawned.activeSelf);

		// Six units back along z and half a unit down from the zone, so the 20 frames of W walk
		// the player into it instead of starting inside.
		GameManager.player.transform.position = zone.transform.position + new Vector3 (0, -.5f, -6);
		Host.Step ();
		Key (KeyCode.W, 20);
		Assert.True (zone.eventActivated);
		Assert.True (gate.locked);
		Assert.Equal (Color.red, DoorColor (gate));
		Assert.True (spawned.activeSelf);
		Assert.Same (room.enemyContainer.transform, spawned.transform.parent);
		Play.NoScriptError ();
	}

	[Fact]
	public void LockedSwitches_DoNothing ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("ControlRoom");
		SwitchEvent sw = room.GetComponentInChildren<SwitchEvent> (true);
		// Setting the private locked flag before the room is entered makes the switch start
		// locked.
		sw.GetType ().GetField ("locked", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (sw, true);
		UnityEngine.Random.InitState (2);
		Enter ("ControlRoom");
		DoorEvent gate = sw.Doors [0].doorTarget;
		PassiveTests.Face (sw.transform.position, 2.5f);
		Assert.False (OnScreen ("Press [E] to Interact"));
		Key (KeyCode.E);
		Assert.True (gate.locked);
		Assert.False (sw.monsterSpawner [0].activeSelf);

		DoorSwitch ds = room.GetComponentInChildren<DoorSwitch> ();
		Assert.True (Field<bool> (ds, "locked"), "Random.InitState (2) locks the door switch");
		DoorEvent dsGate = ds.linkedEvent.Doors [0].doorTarget;
		Assert.Equal (Color.red, DoorColor (dsGate));
		GameManager.player.transform.position = ds.transform.position;
		// Standing on a locked door switch for 3 frames leaves its event unrun and its gate red
		// and locked.
		Host.Step (3);
		Assert.False (ds.linkedEvent.eventActivated);
		Assert.True (dsGate.locked);
		Play.NoScriptError ();
	}

	[Fact]
	public void DoorSwitch_WalkedInto_RunsItsEvent_SegmentDoor_OpensWhileStoodIn ()
	{
		Play.ToLevel ();
		UnityEngine.Random.InitState (1);
		RoomManager room = Enter ("ControlRoom");
		DoorSwitch ds = room.GetComponentInChildren<DoorSwitch> ();
		Assert.False (Field<bool> (ds, "locked"), "Random.InitState (1) leaves the door switch unlocked");
		DoorEvent gate = ds.linkedEvent.Doors [0].doorTarget;
		Assert.Equal (Orange, DoorColor (gate));
		GameManager.player.transform.position = ds.transform.position + new Vector3 (0, 0, -4);
		Host.Step ();
		Key (KeyCode.W, 15);
		Assert.True (ds.linkedEvent.eventActivated);
		Assert.True (gate.opened);
		Assert.Equal (Color.white, DoorColor (gate));
		Assert.True (ds.linkedEvent.monsterSpawner [0].activeSelf);

		DoorInSegment seg = room.GetComponentInChildren<DoorInSegment> ();
		Assert.False (seg.opened);
		// One unit in front of the segment door opens it; six units in front closes it again, so
		// it stays open only while the player is near.
		GameManager.player.transform.position = seg.transform.position + seg.transform.forward - Vector3.up * 2;
		Host.Step (2);
		Assert.True (seg.opened);
		GameManager.player.transform.position = seg.transform.position + seg.transform.forward * 6 - Vector3.up * 2;
		Host.Step (2);
		Assert.False (seg.opened);
		Play.NoScriptError ();
	}

	[Fact]
	public void BeamTrap_HurtsThePlayerWhileOn ()
	{
		Play.ToLevel ();
		RoomManager room = Enter ("TurretRoom", true);
		rTrap_Beam beam = room.GetComponentInChildren<rTrap_Beam> ();
		LineRenderer line = beam.GetComponentInChildren<LineRenderer> ();
		Player_Move pm = Player;
		// Twelve units to the left of the room's centre at the beam's z, where the beam reaches
		// the player.
		GameManager.player.transform.position = new Vector3 (room.transform.position.x - 12, 1, beam.transform.position.z);
		float armor = pm.armor;
		Host.Step (50);
		Assert.True (line.enabled);
		// A precision of 0 rounds both sides to whole numbers, so any loss that rounds to 7
		// passes.
		Assert.Equal (armor - 7, pm.armor, 0);
		// Waits out the rest of the on phase so the next checks start with the beam off.
		while (line.enabled)
			Host.Step ();
		armor = pm.armor;
		Host.Step (40);
		Assert.False (line.enabled);
		Assert.Equal (armor, pm.armor);
		Host.Step (20);
		Assert.True (line.enabled);
		Assert.True (pm.armor < armor);
		// Out of the beam, the player shoots the barrel in its path: the beam reaches its receiver, no more sparks.
		ParticleSystem sparks = beam.transform.Find ("Particles").GetComponent<ParticleSystem> ();
		Assert.True (sparks.emission.enabled);
		// Shooting the barrel from 7 units removes it from the beam's path, so the beam stays on
		// but throws no more sparks.
		PassiveTests.Face (room.GetComponentInChildren<rProp_ExplosiveBarrel> ().transform.position, 7);
		Key (KeyCode.Mouse0);
		Assert.True (line.enabled);
		Assert.False (sparks.emission.enabled);
		Play.NoScriptError ();
	}

	[Fact]
	public void FlameThrowerTrap_BurnsThePlayerWhenItFires ()
	{
		Play.ToLevel ();
		RoomManager room = Enter ("HedgehogRoom", true);
		rTrap_FlameThrower trap = room.GetComponentInChildren<rTrap_FlameThrower> ();
		Player_Move pm = Player;
		GameManager.player.transform.position = trap.transform.position + new Vector3 (0, 1, -3);
		Host.Step (450);
		Assert.False (Field<GameObject> (trap, "cone").activeSelf);
		Assert.Equal (0f, pm.CurrentStat.Dot.Value);
		Assert.Equal (50f, pm.armor);
		int f = 0;
		for (; f < 400 && pm.CurrentStat.Dot.Value == 0; f++)
			Host.Step ();
		Assert.True (Field<GameObject> (trap, "cone").activeSelf);
		// A burn of 4 takes armor from the starting 50 to 46 over the next 50 frames.
		Assert.Equal (4f, pm.CurrentStat.Dot.Value);
		Assert.True (pm.fx_statEffect [(int)TypeEffect.Burning] == null || pm.fx_statEffect [(int)TypeEffect.Burning].activeSelf);
		Host.Step (50);
		Assert.Equal (46f, pm.armor, 0);
		Play.NoScriptError ();
	}

	[Fact]
	public void ShotBarrel_Explodes_ShotProps_ArePushedAndBreak ()
	{
		Play.ToLevel ();
		RoomManager room = Enter ("TurretRoom", true);
		rProp_ExplosiveBarrel barrel = room.GetComponentInChildren<rProp_ExplosiveBarrel> ();
		PassiveTests.Face (barrel.transform.position, 7);
		Key (KeyCode.Mouse0);
		// Unity's == on a destroyed object gives true against null, which is how the barrel's
		// removal is seen.
		Assert.True (barrel == null);
		Assert.Contains (UnityEngine.Object.FindObjectsOfType<Transform> (), t => t.name == "Explosion_PartSyst");

		room = Enter ("SharkRoom", true);
		Prop prop = room.GetComponentsInChildren<Prop> ().First (p => p.name == "Prop");
		float z = prop.transform.position.z;
		PassiveTests.Face (prop.transform.position, 5);
		Key (KeyCode.Mouse0);
		Assert.True (prop.GetComponent<Rigidbody> ().velocity.z > 0 || prop.transform.position.z > z);
		Prop crate = room.GetComponentsInChildren<Prop> ().First (p => p.name == "Crate");
		PassiveTests.Face (crate.transform.position, 5);
		Host.Step (30);
		Key (KeyCode.Mouse0);
		Assert.True (crate == null);
		Play.NoScriptError ();
	}
}
