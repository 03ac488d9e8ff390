/*
 * Plays one level change in the running game through the Play and Host helpers. The player picks
 * up a coin, enters the end room and kills its monster with timed clicks, then walks forward into
 * the teleporter that the cleared room shows. The test then checks that the same player object
 * carries its life, armor, money and score into level 2. It also checks that level 2's end-room
 * monster deals one and a half times the damage. EnterEndRoom is used on both levels, so it must
 * work before and after the change.
 */
using System;
using System.Linq;
using Obtavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>J16: the end room's teleporter and the next level.</summary>
public class LevelTests
{
	/// <summary>
	/// Activates the end room, puts the player one unit above its centre and steps two frames
	/// before returning, so callers read the room after it has run.
	/// </summary>
	static RoomManager EnterEndRoom ()
	{
		RoomManager end = Room ("EndRoom");
		end.ActiveRoom (true);
		GameManager.player.transform.position = end.transform.position + Vector3.up;
		Host.Step (2);
		return end;
	}

	/// <summary>
	/// Takes the HUD child whose name matches exactly and returns the text of the first Text below
	/// it; First throws when no child has that name, which fails the test.
	/// </summary>
	static string HudText (string name) { return GameObject.Find ("HUD").GetComponentsInChildren<Transform> ().First (t => t.name == name).GetComponentInChildren<Text> ().text; }

	[Fact]
	public void ClearedEndRoom_Teleporter_LeadsToLevel2_WithLifeArmorScoreAndStrongerMonsters ()
	{
		Play.ToLevel ();
		Player_Move pm = GameManager.player.GetComponent<Player_Move> ();
		GameManager.player.transform.position = Find<Loot> ("Coin").transform.position;
		Host.Step (3);
		RoomManager end = EnterEndRoom ();
		Monster zombie = end.GetComponentInChildren<Monster> ();
		Assert.Equal (1f, zombie.CurrentStat.DamagePrimary.Factor);
		float damage = zombie.CurrentStat.DamagePrimary.Value;
		Assert.False (end.tpLevel.gameObject.activeSelf);
		// At most 40 shots; the loop ends early once Unity reports the destroyed zombie as null.
		for (int i = 0; i < 40 && zombie != null; i++) {
			PassiveTests.Face (zombie.center.position, 4);
			Host.Press (KeyCode.Mouse0);
			Host.Step ();
			Host.Release (KeyCode.Mouse0);
			Host.Step (5);
		}
		Assert.True (zombie == null);
		Assert.True (end.cleared);
		Assert.True (end.tpLevel.gameObject.activeSelf);

		pm.life = 73;
		pm.armor = 12;
		GameManager.player.transform.position = end.tpLevel.transform.position + new Vector3 (0, -.5f, -4);
		GameManager.player.transform.rotation = Quaternion.identity;
		pm.SetOrientation (Vector3.zero);
		Host.Press (KeyCode.W);
		// Holds W for at most 40 frames, stopping as soon as levelIndex leaves 1.
		for (int i = 0; i < 40 && GameManager.levelIndex == 1; i++)
			Host.Step ();
		Host.Release (KeyCode.W);
		Assert.Equal (2, GameManager.levelIndex);
		Host.Step (10);
		Assert.Equal ("scene", Host.SceneName);
		Assert.Same (pm.gameObject, GameManager.player);
		Assert.Equal (73f, pm.life);
		Assert.Equal (12f, pm.armor);
		Assert.Equal ("73", HudText ("Life"));
		Assert.Equal ("12", HudText ("Armor"));
		// Money reads 5, the same value the pickup test expects after one coin.
		Assert.Equal ("5", HudText ("Money"));
		Assert.Equal (((int)pm.GetComponentInChildren<Weapon_base> ().Primary_weap.ActualAmmo).ToString (), HudText ("Actual"));
		Assert.Equal ("500", HudText ("Score"));
		Assert.Contains ("Level 2", World.Screen ());

		zombie = EnterEndRoom ().GetComponentInChildren<Monster> ();
		Host.Step (2);
		Assert.Equal (1.5f, zombie.CurrentStat.DamagePrimary.Factor);
		// Compared to three decimals: a base damage of 10 must read 15 on level 2.
		Assert.Equal (damage * 1.5f, zombie.CurrentStat.DamagePrimary.Value, 3);
		Play.NoScriptError ();
	}
}
