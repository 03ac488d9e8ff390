using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
using static Play;

// J19: sounds and music.
public class SoundTests
{
	/// <summary>Walks the player from the start room through its first door; returns the door.</summary>
	static Door ThroughFirstDoor ()
	{
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		Door door = Play.Find<RoomManager> ("StartRoom").portes [0];
		p.transform.position = door.transform.position + door.transform.forward * 2f - Vector3.up * 2f;
		p.SetOrientation (new Vector3 (0, door.transform.eulerAngles.y + 180f, 0));
		Host.Press (KeyCode.W);
		Host.Step (15);
		Host.Release (KeyCode.W);
		Host.Step ();
		return door;
	}

	[Fact]
	public void NamedSoundsPlayAtAPositionOrOnAnObjectWithTheirVolumeAndPitchThenGo ()
	{
		Play.ToLevel ();
		for (int i = 0; i < 5; i++) {
			SoundAsset nade = SoundLibraryRuntime.GetSound ("nade" + i);
			nade.volume = 0.7f;
			nade.pitch = 1.3f;
		}
		SoundAsset doorSound = SoundLibraryRuntime.GetSound ("door");
		doorSound.volume = 0.6f;
		doorSound.pitch = 1.2f;

		// The rocket explodes on the wall ahead: its sound plays there, on an object of its own.
		Rooms.Tap (KeyCode.Mouse1);
		SoundPlayer boom = null;
		for (int f = 0; boom == null && f < 50; f++) {
			Host.Step ();
			boom = Object.FindObjectsOfType<SoundPlayer> ().FirstOrDefault (s => s.source.clip.name.StartsWith ("nade"));
		}
		Assert.NotNull (boom);
		GameObject boomObject = boom.gameObject;
		Assert.True (boomObject.transform.position.z > 15f, "explosion at " + boomObject.transform.position);
		Assert.Equal (new[] { 0.7f, 1.3f }, new[] { boom.source.volume, boom.source.pitch });
		Assert.True (boom.source.isPlaying);
		Host.Step ((int)(boom.source.clip.length / 0.02f) + 1);
		Assert.True (boomObject == null);

		// The door plays on itself as it opens; the sound goes after its length, the door stays.
		Door door = ThroughFirstDoor ();
		SoundPlayer[] onDoor = door.GetComponents<SoundPlayer> ();
		Assert.NotEmpty (onDoor);
		Assert.All (onDoor, s => Assert.Equal (new object[] { "door", 0.6f, 1.2f }, new object[] { s.source.clip.name, s.source.volume, s.source.pitch }));
		Host.Step (30);
		Assert.False (door == null);
		Assert.Null (door.GetComponent<SoundPlayer> ());
		Assert.Null (door.GetComponent<AudioSource> ());
		Play.NoScriptError ();
	}

	[Fact]
	public void MusicCrossFadesBetweenCalmAndBattle ()
	{
		Play.ToLevel ();
		AudioSource[] music = GameManager.gm.GetComponents<AudioSource> ().Where (a => a.clip != null).ToArray ();
		AudioSource calm = music.Single (a => a.clip.name == "OSTCalme"), battle = music.Single (a => a.clip.name == "OSTBattle");
		Assert.True (calm.isPlaying && calm.loop && battle.isPlaying && battle.loop);
		Assert.Equal (new[] { 1f, 0f }, new[] { calm.volume, battle.volume });

		// Into a room of awake monsters: battle rises while calm falls, over one second.
		ThroughFirstDoor ();
		Host.Step (20);
		Assert.InRange (calm.volume, 0.05f, 0.95f);
		Assert.InRange (battle.volume, 0.05f, 0.95f);
		Host.Step (40);
		Assert.Equal (0f, calm.volume, 2);
		Assert.Equal (1f, battle.volume, 2);

		// Every monster dies (K): back to calm.
		Rooms.Tap (KeyCode.K);
		Host.Step (60);
		Assert.Equal (1f, calm.volume, 2);
		Assert.Equal (0f, battle.volume, 2);
		Play.NoScriptError ();
	}
}
