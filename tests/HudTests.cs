/*
 * Checks the HUD against the running level by stepping it through Host and reading UI objects
 * found by name: life, armor, money and ammo texts and bars, crosshair spread and reload gauges,
 * hit-side feedback, the wall-clock timer, the pause menu, minimap and compass, the HUD's sway
 * animations, the full-map toggle and the queue of event messages. Reload and cooldown times are
 * turned into step counts at 0.02 seconds a step, and Walk is the shared way of passing through a
 * door.
 */
using System.Linq;
using Obtavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J17: HUD, minimap, compass, pause.
public class HudTests
{
	static string Text (string parent, string name = "Text") { return GameObject.Find (parent).transform.Find (name).GetComponent<Text> ().text; }

	/// <summary>
	/// BarProgress is the filled fraction: armor 20 of 50 gives 0.4 and life 90 of 100 gives 0.9,
	/// as asserted below.
	/// </summary>
	static float Bar (string gauge) { return GameObject.Find (gauge).transform.Find ("Bar").GetComponent<_2dxFX_EnergyBar> ().BarProgress; }

	[Fact]
	public void BarsAndTextsFollowLifeArmorMoneyAmmoSpreadAndReloads ()
	{
		Play.ToLevel ();
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		Primary_Weapon gun = p.GetComponentInChildren<Weapon_base> ().Primary_weap;
		// Start values: life 100, armor 50, money 0, 30 of 30 rounds and the first event text.
		Assert.Equal (new[] { "100", "50", "0", "30", "30", "Level 1" },
			new[] { Text ("Life"), Text ("Armor"), Text ("Money"), Text ("Ammo", "Actual"), Text ("Ammo", "Max"), Text ("Game Events") });

		// Walking over a coin.
		p.transform.position = Play.Find<Loot> ("Coin").transform.position;
		Host.Step (3);
		Assert.Equal ("5", Text ("Money"));

		// Firing spends ammo and opens the crosshair; R refills after the reload time.
		Transform top = GameObject.Find ("Crosshair").transform.Find ("Top");
		Host.Press (KeyCode.Mouse0);
		Host.Step (10);
		// While firing, the crosshair's Top piece moves up past its rest height of 10; 50 frames
		// after release it is back at 10.
		Assert.True (top.localPosition.y > 10f, "crosshair spread " + top.localPosition);
		Host.Release (KeyCode.Mouse0);
		Host.Step ();
		Assert.True (gun.ActualAmmo < 30);
		// The ammo text shows the count cut to a whole number.
		Assert.Equal (((int)gun.ActualAmmo).ToString (), Text ("Ammo", "Actual"));
		Host.Step (50);
		Assert.Equal (10f, top.localPosition.y, 3);
		Image reload = GameObject.Find ("Crosshair").transform.Find ("Reload").GetComponent<Image> ();
		Host.Press (KeyCode.R);
		Host.Step ();
		Host.Release (KeyCode.R);
		Host.Step (5);
		Assert.True (reload.enabled);
		Assert.InRange (reload.fillAmount, 0.01f, 0.99f);
		// Turns the reload time into steps of 0.02 s, e.g. 1.5 s gives 75; the cast drops
		// fractions, and the 6 steps already taken since R make up for it.
		Host.Step ((int)(p.CurrentStat.ReloadingTime.Value / 0.02f));
		Assert.False (reload.enabled);
		Assert.Equal ("30", Text ("Ammo", "Actual"));
		// The secondary's cooldown fills the module gauge.
		Image module = GameObject.Find ("Ammo").transform.Find ("Module Reload").GetComponent<Image> ();
		Host.Press (KeyCode.Mouse1);
		Host.Step ();
		Host.Release (KeyCode.Mouse1);
		Host.Step (5);
		Assert.True (module.enabled);
		Assert.InRange (module.fillAmount, 0.01f, 0.99f);
		Host.Step ((int)(p.CurrentStat.CooldownSecondaryTime.Value / 0.02f));
		Assert.False (module.enabled);

		// A monster's hit on the right: armor takes it first, then life; the hit side shows.
		var hit = new Impact_Info { posInWorld = p.transform.position + p.transform.right * 3, impacted = p.gameObject };
		// 30 against armor 50 leaves armor 20 and life 100; the second 30 spends the last 20 armor
		// and 10 of life, giving 90 and 0.
		p.takeDamage (30, null, hit);
		Host.Step (2);
		Assert.Equal (new[] { "100", "20" }, new[] { Text ("Life"), Text ("Armor") });
		Assert.Equal (20f / 50f, Bar ("Armor"), 3);
		Image shield = GameObject.Find ("Hit Feedback").transform.Find ("Shield").GetComponent<Image> ();
		Assert.True (shield.enabled);
		Assert.Equal (270f, shield.transform.rotation.eulerAngles.z, 1);
		p.takeDamage (30, null, hit);
		Host.Step (2);
		Assert.Equal (new[] { "90", "0" }, new[] { Text ("Life"), Text ("Armor") });
		Assert.Equal (0.9f, Bar ("Life"), 3);

		// The run timer counts the wall clock's seconds.
		string before = Text ("Timer");
		Assert.Matches (@"^00:00:\d\d$", before);
		// The timer follows real time, so the test sleeps 1.1 s; the fixed 00:00:ss format lets an
		// ordinal string compare show it went up.
		System.Threading.Thread.Sleep (1100);
		Host.Step ();
		Assert.True (string.CompareOrdinal (Text ("Timer"), before) > 0, before + " then " + Text ("Timer"));
		Play.NoScriptError ();
	}

	[Fact]
	public void EscapePausesAndResumesThenBackFadesToTheMenuAndQuitEnds ()
	{
		Play.ToLevel (); // the fade into the level still runs
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		Transform cam = p.GetComponentInChildren<Camera_Move> ().transform;
		GameObject crosshair = GameObject.Find ("Crosshair");
		Host.Press (KeyCode.Escape);
		Host.Step ();
		Host.Release (KeyCode.Escape);
		Assert.Equal (0f, Time.timeScale);
		Assert.NotNull (GameObject.Find ("Pause"));
		Assert.False (crosshair.activeSelf);
		Assert.Contains ("Quit", World.Screen ());
		// Time stands still and the mouse does not turn the camera.
		Vector3 at = p.transform.position, look = cam.forward;
		float time = Time.time;
		Host.Press (KeyCode.W);
		for (int i = 0; i < 20; i++) {
			Host.MoveMouse (30, 10);
			Host.Step ();
		}
		Host.Release (KeyCode.W);
		Assert.Equal (time, Time.time);
		Assert.Equal (at, p.transform.position);
		Assert.Equal (look, cam.forward);

		Host.Press (KeyCode.Escape);
		Host.Step ();
		Host.Release (KeyCode.Escape);
		Host.Step ();
		Assert.Equal (1f, Time.timeScale);
		Assert.Null (GameObject.Find ("Pause"));
		Assert.True (crosshair.activeSelf);
		Host.MoveMouse (30, 0);
		Host.Step ();
		Assert.NotEqual (look, cam.forward);

		// Pause again, Back: time runs again and the menu comes after the fade.
		Host.Press (KeyCode.Escape);
		Host.Step ();
		Host.Release (KeyCode.Escape);
		Host.Click ("Back");
		Assert.Equal (1f, Time.timeScale);
		// Eighty frames cover the fade before the scene name is checked.
		Host.Step (80);
		Assert.Equal ("menu", Host.SceneName);

		Play.ToLevel ();
		Host.Press (KeyCode.Escape);
		Host.Step ();
		Host.Release (KeyCode.Escape);
		Host.Click ("Quit");
		Assert.True (Host.QuitRequested);
		Play.NoScriptError ();
	}

	[Fact]
	public void MinimapMarksVisitedRoomsAndCompassPointsToTheDoorsOnceCleared ()
	{
		Play.ToLevel ();
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		Transform icons = GameObject.Find ("Minimap Icons").transform, compass = GameObject.Find ("Compass").transform;
		RoomManager start = Play.Find<RoomManager> ("StartRoom");
		Assert.Equal (1, icons.childCount);
		// The first plane sits at x and z 0, at the start room's bound height plus 10.
		Assert.Equal (new Vector3 (0, start.roomBounds.size.y + 10, 0), icons.GetChild (0).position);
		// The child of an icon shows on visited rooms other than the current one, as the checks
		// after each Walk show.
		Assert.False (icons.GetChild (0).GetChild (0).gameObject.activeSelf);
		// The start room is cleared: one shown icon per door.
		Assert.Equal (start.portes.Count, compass.childCount);
		Assert.All (compass.GetComponentsInChildren<Image> (), i => Assert.True (i.enabled));

		// Through the first door into a monster room.
		Door door = start.portes [0];
		RoomManager room = door.target.parent;
		Walk (p, door);
		Assert.True (room.isCurrent);
		Assert.Equal (2, icons.childCount);
		Assert.True (icons.GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.False (icons.GetChild (1).GetChild (0).gameObject.activeSelf);
		Assert.Equal (room.transform.position.x, icons.GetChild (1).position.x);
		Vector3 minimapCamera = GameObject.Find ("Minimap Camera").transform.position;
		// The minimap camera follows the player's x and z at height 100.
		Assert.Equal (new Vector3 (p.transform.position.x, 100, p.transform.position.z), minimapCamera);
		Assert.Equal (room.portes.Count, compass.childCount);
		// While its monsters live, the room's compass images are all off.
		Assert.All (compass.GetComponentsInChildren<Image> (), i => Assert.False (i.enabled));

		// A shot that hits a monster shows the hit marker.
		Animation hitMarker = GameObject.Find ("Hit Marker").GetComponent<Animation> ();
		Transform cam = p.GetComponentInChildren<Camera_Move> ().transform;
		// Moves a monster 4 units in front of the camera so three frames of fire hit it.
		room.enemyManager.GetComponentInChildren<Monster> ().transform.position = cam.position + cam.forward * 4f;
		Assert.False (hitMarker.isPlaying);
		Host.Press (KeyCode.Mouse0);
		Host.Step (3);
		Host.Release (KeyCode.Mouse0);
		Assert.True (hitMarker.isPlaying);

		// Every monster dies (K): the room is cleared and the compass shows each door, an arrow at a
		// side of the screen for those out of sight.
		Host.Press (KeyCode.K);
		Host.Step ();
		Host.Release (KeyCode.K);
		Host.Step (3);
		Assert.True (room.cleared);
		Image[] arrows = compass.GetComponentsInChildren<Image> ();
		Assert.Equal (room.portes.Count, arrows.Length);
		for (int i = 0; i < arrows.Length; i++) {
			Assert.True (arrows [i].enabled);
			Vector3 s = Camera.main.WorldToScreenPoint (room.portes [i].transform.position);
			// A door inside the 1920 by 1080 screen and in front of the camera (z at least 0) gets
			// a transparent arrow; one outside gets an arrow at x 100 or 1820, 100 pixels in from
			// either edge.
			if (s.z >= 0 && s.x >= 0 && s.x <= 1920 && s.y >= 0 && s.y <= 1080)
				Assert.Equal (0f, arrows [i].color.a);
			else
				Assert.Contains (arrows [i].transform.position.x, new[] { 100f, 1820f });
		}
		// At least one door is out of sight here, so some arrow is visible.
		Assert.Contains (arrows, a => a.color.a > 0f);

		// Back to the start room: no new plane, its sign hides and the other shows; one icon per door.
		Walk (p, door.target);
		Assert.True (start.isCurrent);
		// Still two planes: returning to a visited room adds none.
		Assert.Equal (2, icons.childCount);
		Assert.False (icons.GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.True (icons.GetChild (1).GetChild (0).gameObject.activeSelf);
		Assert.Equal (start.portes.Count, compass.GetComponentsInChildren<Image> ().Length);
		Play.NoScriptError ();
	}

	/// <summary>Walks the player from inside its room into the door (W).</summary>
	static void Walk (Player_Move p, Door door)
	{
		// Two units in front of the door and 2 down, turned opposite the door's forward so W walks
		// into it; 15 frames of W, then 2 to settle.
		p.transform.position = door.transform.position + door.transform.forward * 2f - Vector3.up * 2f;
		p.SetOrientation (new Vector3 (0, door.transform.eulerAngles.y + 180f, 0));
		Host.Press (KeyCode.W);
		Host.Step (15);
		Host.Release (KeyCode.W);
		Host.Step (2);
	}

	[Fact]
	public void WalkingSwaysTheHudAndTabSwitchesToTheFullMapAndBack ()
	{
		Play.ToLevel ();
		Animation frame = GameObject.Find ("Frame").GetComponent<Animation> ();
		Host.Press (KeyCode.W);
		Host.Step (5);
		Assert.True (frame.IsPlaying ("ui_OnMove"));
		Host.Release (KeyCode.W);
		Host.Step (5);
		Assert.True (frame.IsPlaying ("ui_OnIdle"));

		GameObject mini = GameObject.Find ("Minimap"), full = mini.transform.parent.Find ("Minimap Full").gameObject;
		Transform cam = GameObject.Find ("Minimap Camera").transform;
		Level level = GameManager.gm.GetLevel ();
		Play.Key (KeyCode.Tab);
		Assert.True (full.activeSelf && !mini.activeSelf);
		// The full map puts the camera at 4 units per grid cell in x and -z, e.g. a 10 by 8 grid
		// gives (40, 100, -32).
		Assert.Equal (new Vector3 (level.gridSizeX * 4f, 100, -level.gridSizeY * 4f), cam.position);
		Play.Key (KeyCode.Tab);
		Assert.True (mini.activeSelf && !full.activeSelf);
		// Closing it puts the camera back over the player.
		Assert.Equal (GameManager.player.transform.position.x, cam.position.x);
		Play.NoScriptError ();
	}

	[Fact]
	public void EventsQueueOneAfterAnother ()
	{
		Play.ToLevel ();
		Text shown = GameObject.Find ("Game Events").transform.GetChild (0).GetComponent<Text> ();
		Animation anim = shown.GetComponent<Animation> ();
		Assert.Equal ("Level 1", shown.text);
		// Taking the start room's passive (E) while "Level 1" still shows.
		PassifObject passif = Object.FindObjectOfType<PassifObject> ();
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		// Four units back along z from the passive, near enough for E to take it.
		p.transform.position = passif.transform.position + new Vector3 (0, 0, -4);
		Host.Step (2);
		Host.Press (KeyCode.E);
		Host.Step ();
		Host.Release (KeyCode.E);
		Host.Step ();
		// "Level 1" stays until its animation ends, then the passive's event follows.
		for (int f = 0; shown.text == "Level 1" && f < 150; f++) {
			Assert.True (anim.isPlaying);
			Host.Step ();
		}
		// The passive's message: its name in quotes, then obtained, a new line and a bracketed
		// text inside a size 35 tag.
		Assert.Matches ("^\"[^\"]+\" obtained\n <size=35>\\(.+\\)</size>$", shown.text);
		Assert.True (anim.isPlaying);
		Play.NoScriptError ();
	}

	[Fact]
	public void AHitWithoutImpactInfoShowsWithoutSide ()
	{
		// The beam trap hurts the player without impact info.
		Play.ToLevel ();
		Player_Move p = GameManager.gm.GetPlayer ().GetComponent<Player_Move> ();
		RoomManager turret = GameManager.gm.GetLevel ().gridRoom.Cast<Room> ().First (r => r != null && r.linkedRM.name == "TurretRoom").linkedRM;
		foreach (Monster m in turret.GetComponentsInChildren<Monster> (true))
			Object.Destroy (m.gameObject); // only the trap hurts here
		// Destroy waits for the end of the frame, so the monsters are gone before the 10 steps
		// end.
		turret.ActiveRoom (true);
		rTrap_Beam beam = turret.GetComponentInChildren<rTrap_Beam> ();
		p.transform.position = beam.transform.position + Vector3.left * 12f;
		Host.Step (10);
		Assert.True (p.armor < 50f);
		Image shield = GameObject.Find ("Hit Feedback").transform.Find ("Shield").GetComponent<Image> ();
		Assert.True (shield.enabled);
		// An identity rotation means no side was chosen for this hit.
		Assert.Equal (Quaternion.identity, shield.transform.rotation);
		Play.NoScriptError ();
	}
}
