/*
 * Builds the HUD side of the game scene. Register first turns the Sounds table into silent clips
 * in a SoundAssetsReference, fills a PassifContainerList with named passives, and makes the
 * minimap prefabs and sign textures. Build then adds the sound and passive libraries and creates
 * the HUD canvas hierarchy, with each panel a named child. It sets HUDManager's serialized fields
 * by name from those objects and finishes with the minimap camera. Build reads `planePrefab`,
 * `signPrefab` and `minimapSigns`, so Register must run first. The life and armor gauges take
 * their values from the Player resource's base stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Obtavik;

/// <summary>The HUD side: the sound and passive libraries, the minimap prefabs, and the game scene's HUD canvas, score, compass and minimap camera.</summary>
public static class Hud
{
	/// <summary>Every sound name the code plays; "name1-4" stands for name1 .. name4.</summary>
	static readonly string[] Sounds = {
		"OSTCalme", "OSTBattle", "Shotgun", "RocketLauncher", "warShot", "wrgShot", "wmgShot", "defaultReload",
		"war_shot1-4", "nade0-4", "CrabosTaunted", "CrabosAttack", "TurretTaunt", "RusherTaunt", "MonsterDeath1-3", "MonsterPain1-3",
		"eggdestroyed1-3", "lootLife", "lootShield", "lootCoin", "v_life1", "v_shield1", "EventUp", "RoomClear", "door", "armorbreak",
		"HIT", "Pickup", "gameover", "fall0-1", "jump0-3", "dash0-3", "step1-4", "cac1-3", "cacS1-3", "pDie1-4",
		"v_hit1-10", "v_passive1-3", "v_start1-2", "v_taunt1-9",
	};

	/// <summary>
	/// Set by Register and read by Build for the MinimapManager.
	/// </summary>
	static GameObject planePrefab, signPrefab;
	static Texture2D[] minimapSigns;

	public static void Register ()
	{
		// Clip length depends on the prefix: OST clips are 120 s, names starting "v_" are 2 s, and
		// all others are 0.5 s, mono at 44100 Hz. "OSTCalme" therefore holds 5,292,000 samples.
		var sounds = ScriptableObject.CreateInstance<SoundAssetsReference> ();
		foreach (string s in Sounds.SelectMany (Expand)) {
			float seconds = s.StartsWith ("OST") ? 120f : s.StartsWith ("v_") ? 2f : 0.5f;
			sounds.lib.Add (new SoundAsset (AudioClip.Create (s, (int)(44100 * seconds), 1, 44100, false), s, 1f, 1f));
		}
		Host.RegisterResource ("SOUND_ASSETS_LIBRARY", sounds);

		var passives = ScriptableObject.CreateInstance<PassifContainerList> ();
		// Wraps one passive list into a named PassifContainer with a 64×64 texture and a
		// corruption flag, and appends it to the shared list.
		Action<string, string, bool, PassifBase[]> add = (name, description, corrupted, list) => {
			var c = ScriptableObject.CreateInstance<PassifContainer> ();
			c.name = name;
			c.Init (new Texture2D (64, 64), list.ToList (), corrupted, description);
			passives.containers.Add (c);
		};
		add ("Trigger Finger", "Fire rate +20%", false, new[] { Stat (StatIdentifier.FIRE_RATE, EffectAddMod.Mult, -0.2f) });
		add ("Quick Hands", "Reload time -25%", false, new[] { Stat (StatIdentifier.RELOADING_TIME, EffectAddMod.Mult, -0.25f) });
		add ("Hollow Points", "Damage +5", false, new[] { Stat (StatIdentifier.DMG_GIVEN, EffectAddMod.Add, 5f) });
		add ("Light Boots", "Move speed +20%", false, new[] { Stat (StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, 0.2f) });
		add ("Heavy Plating", "Max armor +25", false, new[] { Stat (StatIdentifier.MAX_ARMOR, EffectAddMod.Add, 25f) });
		// This entry holds a Continue_EffectStat directly, not a Passif_StatModifier made through
		// Stat.
		add ("Vitality", "Max life +25", false, new PassifBase[] { new Continue_EffectStat (StatIdentifier.MAX_LIFE, EffectAddMod.Add, 25f) });
		add ("Berserk", "More damage dealt, more damage taken", true, new[] { Passif ("Passif_Berserk") });
		add ("Tank", "Less damage taken, slower moves", true, new[] { Passif ("Passif_Tank") });
		add ("Incendiary Rounds", "Shots may burn", false, new[] { Passif ("Passif_OnImpactBurn") });
		add ("Cryo Rounds", "Shots may freeze", false, new[] { Passif ("Passif_OnImpactFrozen") });
		add ("Shock Rounds", "Shots may electrify", false, new[] { Passif ("Passif_OnImpactElectri") });
		add ("Explosive Rounds", "Shots may explode", false, new[] { Passif ("Passif_OnImpactExplosion") });
		add ("Kinetic Rounds", "Shots may push", false, new[] { Passif ("Passif_OnImpactPush") });
		add ("Blood Pact", "Heal on every death, more damage taken", true, new[] { Passif ("Passif_OnLivingDeath_HealthGain") });
		add ("Adrenaline", "Shooting speeds you up", false, new[] { Passif ("Passif_OnMoveFireMoveSpeed") });
		add ("Run and Gun", "Moving fires faster", false, new[] { Passif ("Passif_OnMoveFireRate") });
		// The named passive's `effectContinue` field is set to a melee damage stat effect.
		add ("Prototype A", "Melee damage +5", false, new[] { Passif ("AAAA_Proactif", "effectContinue", new Continue_EffectStat (StatIdentifier.DMG_CAC, EffectAddMod.Add, 5f)) });
		add ("Prototype B", "Hooks the primary fire", false, new[] { Passif ("BBBB_Proactif") });
		Host.RegisterResource ("PASSIF_CONTAINER_LIST", passives);

		// The two minimap prefabs are bare images with no parent, registered under resource paths.
		Host.RegisterResource ("Prefabs/ui_Minimap_RoomPrefab", Picture ("ui_Minimap_RoomPrefab", null).gameObject);
		Host.RegisterResource ("Prefabs/ui_Minimap_PlayerPrefab", Picture ("ui_Minimap_PlayerPrefab", null).gameObject);
		planePrefab = B.Prefab (Shape ("Minimap Plane"));
		signPrefab = B.Prefab (Shape ("Minimap Sign"));
		// Four 32×32 sign textures, handed to the MinimapManager in this order.
		minimapSigns = new[] { "Room", "Shop", "End", "Passive" }.Select (n => new Texture2D (32, 32) { name = n }).ToArray ();
	}

	static IEnumerable<string> Expand (string s)
	{
		// A lazy prefix followed by "first-last" at the end of the name. For example, "v_hit1-10"
		// gives v_hit1 … v_hit10 (ten names), and "nade0-4" gives five names. A name without a
		// range is returned on its own.
		Match m = Regex.Match (s, @"^(.*?)(\d+)-(\d+)$");
		if (!m.Success)
			return new[] { s };
		int first = int.Parse (m.Groups [2].Value);
		return Enumerable.Range (first, int.Parse (m.Groups [3].Value) - first + 1).Select (i => m.Groups [1].Value + i);
	}

	/// <summary>A passive of the named class (some are internal to the game), with its serialized fields.</summary>
	static PassifBase Passif (string type, params object[] fields)
	{
		// The class is looked up by its plain name in PassifBase's own assembly, which lets the
		// code reach passives that are internal to the game.
		var p = (PassifBase)ScriptableObject.CreateInstance (typeof(PassifBase).Assembly.GetType (type));
		p.name = type;
		for (int i = 0; i + 1 < fields.Length; i += 2)
			B.Set (p, (string)fields [i], fields [i + 1]);
		return p;
	}

	/// <summary>
	/// A stat passive: `value` is applied to `stat` the way `mod` says, by adding or multiplying.
	/// </summary>
	static PassifBase Stat (StatIdentifier stat, EffectAddMod mod, float value) { return Passif ("Passif_StatModifier", "stat", stat, "mod", mod, "value", value); }

	static Material Mat (Color emission = default(Color))
	{
		// Every call makes a new Standard material. The emission colour defaults to black.
		var m = new Material (Shader.Find ("Standard"));
		m.SetColor ("_EmissionColor", emission);
		return m;
	}

	/// <summary>A plane with a renderer of its own material.</summary>
	static GameObject Shape (string name, Color emission = default(Color))
	{
		GameObject g = B.Obj (name);
		g.AddComponent<MeshRenderer> ().sharedMaterial = Mat (emission);
		return g;
	}

	/// <summary>A UI element (RectTransform) on the UI layer.</summary>
	static GameObject Ui (string name, Transform parent)
	{
		// The RectTransform is added to a plain GameObject. In Unity this replaces the object's
		// Transform.
		GameObject g = B.Obj (name, parent);
		g.AddComponent<RectTransform> ();
		g.layer = LayerMask.NameToLayer ("UI");
		return g;
	}

	static Image Picture (string name, Transform parent, bool enabled = true)
	{
		Image i = Ui (name, parent).AddComponent<Image> ();
		i.sprite = Sprite ();
		i.enabled = enabled;
		return i;
	}

	static Text Label (string name, Transform parent, string text = "")
	{
		Text t = Ui (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	/// <summary>
	/// A new 32×32 blank texture each time, with the pivot at its centre.
	/// </summary>
	static Sprite Sprite ()
	{
		var tex = new Texture2D (32, 32);
		return UnityEngine.Sprite.Create (tex, new Rect (0, 0, 32, 32), new Vector2 (0.5f, 0.5f));
	}

	/// <summary>A legacy Animation holding clips of the given lengths; the first one is the default clip.</summary>
	static Animation Anim (GameObject g, params object[] clips)
	{
		var a = g.AddComponent<Animation> ();
		// Arguments come in name/length pairs. The first pair becomes the clip that plays by
		// default.
		for (int i = 0; i + 1 < clips.Length; i += 2) {
			var c = new AnimationClip { name = (string)clips [i], length = (float)clips [i + 1], legacy = true };
			a.AddClip (c, c.name);
			if (i == 0)
				a.clip = c;
		}
		return a;
	}

	static Button Press (string name, Transform parent, UnityEngine.Events.UnityAction action)
	{
		// The button's label shows its own name.
		Button b = Picture (name, parent).gameObject.AddComponent<Button> ();
		b.onClick.AddListener (action);
		Label ("Text", b.transform, name);
		return b;
	}

	/// <summary>A group holding a bar (energy bar effect) then its value's text.</summary>
	static GameObject Gauge (string name, Transform parent, float value)
	{
		GameObject g = Ui (name, parent);
		// The bar starts full. The text shows the value truncated to an integer.
		Picture ("Bar", g.transform).gameObject.AddComponent<_2dxFX_EnergyBar> ().BarProgress = 1f;
		Label ("Text", g.transform, ((int)value).ToString ());
		return g;
	}

	public static void Build ()
	{
		GameObject libraries = B.Obj ("Libraries");
		libraries.AddComponent<SoundLibrary> ();
		libraries.AddComponent<PassifLibraryRuntime> ();
		// The logger's own check: writes its FATAL test lines after the seed's line.
		B.Obj ("TestLog").AddComponent<DorviLix.TestLog> ();
		// The effects' own check: shows the shotgun trails beside the player every second.
		B.Obj ("testEmit").AddComponent<testEmit> ();
		// A screen whose emission flickers on when the level starts.
		Shape ("Screen", new Color (0f, 1f, 1f)).AddComponent<ControlScreenFade> ();

		// The HUD root has no parent. Its children are found by the HUD's components through their
		// names and order.
		GameObject hud = Ui ("HUD", null);
		Transform t = hud.transform;
		hud.AddComponent<Canvas> ();
		var hudManager = hud.AddComponent<HUDManager> ();

		// Child 0 sways while the player moves.
		GameObject frame = Ui ("Frame", t);
		Anim (frame, "ui_OnIdle", 1f, "ui_OnMove", 1f);
		// The gauges start at the Player resource's MaxLife and MaxArmor values.
		LivingStat stats = Resources.Load<GameObject> ("Player").GetComponent<Player_Move> ().m_statBase;
		GameObject life = Gauge ("Life", frame.transform, stats.MaxLife.Value);
		GameObject armor = Gauge ("Armor", frame.transform, stats.MaxArmor.Value);
		GameObject money = Ui ("Money", frame.transform);
		Label ("Text", money.transform, "0");
		GameObject ammo = Ui ("Ammo", frame.transform);
		Label ("Actual", ammo.transform);
		Picture ("Separator", ammo.transform);
		Label ("Max", ammo.transform);
		Picture ("Module Reload", ammo.transform, false).type = Image.Type.Filled;
		GameObject timer = Ui ("Timer", frame.transform);
		Label ("Text", timer.transform);
		GameObject score = Ui ("Score", frame.transform);
		Label ("Text", score.transform);
		// Point values for each scoring event. Taking a hit costs 10.
		B.Add<ScoreManager> (score, "playerHitPoints", -10, "killEnemyPoints", 100, "getPassifPoints", 250, "nextLevelPoints", 1000,
			"killStreakPoints", 500, "multiKillPoints", 300, "timeElapsedPoints", 1);
		GameObject minimap = Ui ("Minimap", frame.transform);
		Picture ("Map", minimap.transform);
		Ui ("Cells", minimap.transform);
		Picture ("Player", minimap.transform);
		GameObject minimapFull = Ui ("Minimap Full", frame.transform);
		Picture ("Map", minimapFull.transform);
		minimapFull.SetActive (false);

		GameObject crosshair = Ui ("Crosshair", t);
		Anim (Picture ("Hit Marker", crosshair.transform).gameObject, "ui_HitMarker_OnHit", 0.2f, "ui_HitMarker_OnHitCrit", 0.3f);
		Picture ("Reload", crosshair.transform, false).type = Image.Type.Filled;
		Anim (Picture ("Enemy Killed", crosshair.transform).gameObject, "ui_EnnemyKilled", 0.5f);
		// Pairs each crosshair arm with a direction and places it 10 units out from the centre.
		foreach (var arm in new[] { "Top", "Bottom", "Left", "Right" }.Zip (new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right }, (n, d) => new { n, d }))
			Picture (arm.n, crosshair.transform).transform.localPosition = arm.d * 10f;
		crosshair.AddComponent<Crosshair> ();

		GameObject hitFeedback = Ui ("Hit Feedback", t);
		foreach (string side in new[] { "Life", "Shield" })
			Picture (side, hitFeedback.transform, false).gameObject.AddComponent<_2dxFX_DesintegrationFX> ();

		GameObject headgear = Ui ("Headgear", t);
		foreach (string side in new[] { "Shield", "Life" })
			Picture (side, headgear.transform).material = Mat ();
		// Children are built Shield then Life, so child 1 is Life, which starts hidden.
		headgear.transform.GetChild (1).gameObject.SetActive (false);
		var headgearManager = headgear.AddComponent<HeadgearManager> ();

		GameObject interaction = Ui ("Interaction", t);
		Label ("Text", interaction.transform).gameObject.SetActive (false);

		GameObject gameEvents = Ui ("Game Events", t);
		Anim (Label ("Text", gameEvents.transform).gameObject, "ui_GameEvent", 2f);

		// Each compass target gets a blank sprite and its own material colour.
		B.Add<Compass> (Ui ("Compass", t), "texArrow", Sprite (), "texTarget", Sprite (), "texTargetDone", Sprite (), "texShop", Sprite (), "texEnd", Sprite (),
			"matShop", Mat (Color.yellow), "matEnd", Mat (Color.red), "matTargetDone", Mat (new Color (0.5f, 0.5f, 0.5f)), "matTarget", Mat (Color.white));

		GameObject pause = Ui ("Pause", t);
		Picture ("Background", pause.transform);
		Press ("Back", pause.transform, hudManager.OnClickBack);
		Press ("Quit", pause.transform, hudManager.OnClickQuit);
		pause.SetActive (false);

		GameObject gameOver = Ui ("Game Over", t);
		// A controller with the single state OnPlayerDied, so the panel's Animator has something
		// to play.
		var overController = new RuntimeAnimatorController { name = "Game Over" };
		overController.AddState ("OnPlayerDied", new AnimationClip { name = "OnPlayerDied", length = 1f });
		gameOver.AddComponent<Animator> ().runtimeAnimatorController = overController;
		Picture ("Background", gameOver.transform);
		Label ("Title", gameOver.transform, "Game Over");
		Label ("Score", gameOver.transform);
		Label ("Time", gameOver.transform);
		Press ("Main Menu", gameOver.transform, gameOver.AddComponent<BackToMainMenu> ().OnClickBack);
		gameOver.SetActive (false);

		// Name/value pairs for HUDManager. The loop below steps by two, so the array must stay of
		// even length.
		object[] fields = { "resetKillStreakTimer", 5f, "resetMultiKillTimer", 1.5f, "hitmarkerDuration", 0.2f, "headGear", headgearManager,
			"life", life, "armor", armor, "money", money, "ammo", ammo, "crosshair", crosshair, "hitFeedback", hitFeedback, "minimap", minimap,
			"minimapFull", minimapFull, "ui_Interaction", interaction, "pause", pause, "gameEvents", gameEvents, "timer", timer,
			"gameOver", gameOver, "score", score };
		for (int i = 0; i < fields.Length; i += 2)
			B.Set (hudManager, (string)fields [i], fields [i + 1]);

		// The minimap camera films the room planes from above into its render textures.
		GameObject minimapCamera = B.Obj ("Minimap Camera", null, new Vector3 (0, 100, 0));
		// Pitching 90° makes the orthographic camera look straight down from y 100.
		minimapCamera.transform.rotation = Quaternion.Euler (90, 0, 0);
		minimapCamera.AddComponent<Camera> ().orthographic = true;
		// Two render textures, 256² for the small map and 1024² for the full map, plus the icon
		// container and the minimap prefabs and signs from Register.
		B.Add<MinimapManager> (minimapCamera, "miniRT", new RenderTexture (256, 256, 16), "fullRT", new RenderTexture (1024, 1024, 16),
			"iconContainer", B.Obj ("Minimap Icons").transform, "iconPrefab", signPrefab, "planePrefab", planePrefab,
			"texList", minimapSigns.Cast<Texture> ().ToList ());
	}
}
