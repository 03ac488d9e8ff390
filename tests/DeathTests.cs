/*
 * Drives player damage and death through the running level: crabs wear down armor, then life,
 * until the game-over screen shows a score and a time and the room's monsters wander again, while
 * direct takeDamage calls show that hits in one frame add up against armor, that the hit image
 * turns toward the hit's side and that only life below one kills.
 */
using System.Linq;
using Obtavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// J10 player hurt and death.
public class DeathTests
{
	static Image HitImage (string name) { return GameObject.Find ("Hit Feedback").transform.Find (name).GetComponent<Image> (); }

	[Fact]
	public void CrabsBreakTheArmorThenTakeLifeAndBelowOneTheGameIsOver ()
	{
		Play.ToLevel ();
		RoomManager room = Room ("CrabRoom");
		Rooms.Enter (room, new Vector3 (0f, 1f, 4f));
		Player_Move pm = Rooms.Move;
		pm.armor = 10f;
		pm.life = 15f;
		for (int i = 0; i < 300 && pm.armor == 10f; i++)
			Host.Step ();
		Assert.Equal (2f, pm.armor);
		Assert.Equal (15f, pm.life);
		Assert.Contains ("2", World.Screen ());
		Assert.True (HitImage ("Shield").enabled);

		for (int i = 0; i < 300 && pm.life == 15f; i++)
			Host.Step ();
		// The first drop from 10 to 2 shows a crab hit of 8; the next spends the 2 armor left and
		// takes the other 6 from life, so 15 becomes 9.
		Assert.Equal (0f, pm.armor);
		Assert.Equal (9f, pm.life);
		Assert.Contains ("9", World.Screen ());
		Assert.True (Camera.main.GetComponent<Shockwave> ().IsPlaying);

		for (int i = 0; i < 400 && !pm.IsDeath (); i++)
			Host.Step ();
		Assert.True (pm.IsDeath ());
		Host.Step (5);
		var screen = World.Screen ();
		Assert.Contains ("Game Over", screen);
		Assert.Contains (screen, t => t.StartsWith ("Score: "));
		Assert.Contains (screen, t => t.StartsWith ("Time: 00:00:"));
		Assert.All (Rooms.Monsters (room), m => Assert.IsType<StartWander> (m.mouvState));
		Play.NoScriptError ();
	}

	[Fact]
	public void HitsOfAFrameSumAgainstArmorTheHitSideShowsAndOnlyLifeBelowOneKills ()
	{
		Play.ToLevel ();
		Player_Move pm = Rooms.Move;
		Monster crab = Rooms.Monsters (Room ("CrabRoom")).First ();
		Vector3 p = pm.transform.position;
		pm.armor = 30f;
		pm.takeDamage (20f, crab, new Impact_Info { posInWorld = p + pm.transform.right });
		pm.takeDamage (30f, crab, new Impact_Info { posInWorld = p + pm.transform.right });
		// Both hits count in the same frame: 20 + 30 = 50 against armor 30 leaves 20 for life, so
		// 100 becomes 80.
		Host.Step ();
		Assert.Equal (0f, pm.armor);
		Assert.Equal (80f, pm.life);
		Assert.Equal (270f, HitImage ("Shield").transform.eulerAngles.z, 1);

		pm.takeDamage (79f, crab, new Impact_Info { posInWorld = p - pm.transform.right });
		Host.Step (2);
		Assert.Equal (1f, pm.life);
		Assert.False (pm.IsDeath ());
		Assert.Equal (90f, HitImage ("Life").transform.eulerAngles.z, 1);

		pm.takeDamage (.5f, crab, new Impact_Info { posInWorld = p });
		Host.Step (2);
		Assert.True (pm.IsDeath ());
		Assert.Equal (0f, pm.life);
		Play.NoScriptError ();
	}
}
