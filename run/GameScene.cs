/*
 * Builds the game scene's level content from two tables, `kinds` for monsters and `rooms` for room
 * layouts, plus `items`, which maps a prop name to a builder. Register must run first, because it
 * fills the static `controller`, `cancerPrefab`, `lootLife`, `lootArmor` and `shopTex` fields that
 * MakeMonster, MonsterManager and the Crate, Egg and Shop builders read later. Build then makes
 * the GameManager and the seven PoolContainers, runs BuildRoom for each `rooms` row and for
 * sixteen corridors, and adds GameManager last. BuildRoom places each room 200 units further along
 * x through `nextX`. It passes a per-room Ctx to the door and prop builders, so they share the
 * room width and a door counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using DorviLix;
using Obtavik;

/// <summary>
/// The game scene (scene 2) but its HUD: GameManager with LevelDatas and MonsterManager, the LevelContainer
/// with its seven pools of rooms (walls, lights, doors, monsters, props, traps, events), and the monster assets.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// A monster recipe that MakeMonster turns into a GameObject: the Monster subclass, its
	/// collider radius `r`, its base stats, its start state and extra serialized field pairs.
	/// </summary>
	class Kind
	{
		/// <summary>
		/// `steer` and `shoot` are component types added beside the monster. When either is null,
		/// MakeMonster adds no component of that kind.
		/// </summary>
		public Type type, steer, shoot;
		public MonsterType mType;
		public float r, life, speed, damage, charge;
		public StartState start;
		/// <summary>
		/// Name/value pairs for the monster component, applied by SetAll. This is never null,
		/// because K turns null into an empty array.
		/// </summary>
		public object[] fields;
	}

	/// <summary>
	/// Builds a Kind from positional stats, with the optional parts given as named arguments.
	/// `charge` is used only as the shooter's chargeTime and defaults to 0.
	/// </summary>
	static Kind K (Type type, MonsterType mType, float r, float life, float speed, float damage, StartState start, Type steer = null, Type shoot = null, float charge = 0f, object[] fields = null)
	{
		return new Kind { type = type, mType = mType, r = r, life = life, speed = speed, damage = damage, start = start, steer = steer, shoot = shoot, charge = charge, fields = fields ?? new object[0] };
	}

	/// <summary>
	/// One array shared by both turret kinds. SetAll only reads it, so the sharing has no effect on
	/// either monster.
	/// </summary>
	static readonly object[] turret = { "angleOfview", 70f, "turnSpeed", 90f };

	/// <summary>
	/// The keys are the names used in the monster column of `rooms` and by MakeEvent, and a missing
	/// key throws in MakeMonster. "Flyer" reuses the FlyingMonster type but starts AUTO and adds
	/// FlyingState where the steering component would go. "Dunkleosteus" and "Hellgehog" add no
	/// steering component, because they have no steer type.
	/// </summary>
	static readonly Dictionary<string, Kind> kinds = new Dictionary<string, Kind> {
		{ "Cancer2", K (typeof(Cancer2), MonsterType.CANCER, .5f, 40, 4.5f, 10, StartState.WANDER, typeof(SurfaceSteering)) },
		{ "CancerDistance", K (typeof(CancerDistance), MonsterType.CANCER, .5f, 40, 3, 8, StartState.DO_NOTHING, typeof(Steering), typeof(ShootFoward)) },
		{ "Dunkleosteus", K (typeof(Dunkleosteus), MonsterType.RUSHER, 1, 120, 15, 25, StartState.DO_NOTHING, fields: new object[] { "angleError", 10f }) },
		{ "FlyingMonster", K (typeof(FlyingMonster), MonsterType.BOUNCER, .6f, 60, 4, 10, StartState.WANDER, typeof(FlyingSteering), typeof(ShootFoward), .5f) },
		{ "Flyer", K (typeof(FlyingMonster), MonsterType.BOUNCER, .6f, 60, 4, 10, StartState.AUTO, typeof(FlyingState), typeof(ShootFoward)) },
		{ "Hellgehog", K (typeof(Hellgehog), MonsterType.BOUNCER, .7f, 80, 8, 15, StartState.DO_NOTHING) },
		{ "HellgehogShooter", K (typeof(HellgehogShooter), MonsterType.BOUNCER, .7f, 60, 6, 10, StartState.DO_NOTHING, shoot: typeof(ShootParabolic)) },
		{ "Turret", K (typeof(Turret), MonsterType.TURRET, .8f, 100, 1, 8, StartState.DO_NOTHING, shoot: typeof(ShootCurveData), fields: turret) },
		{ "TurretEgg", K (typeof(TurretEgg), MonsterType.TURRET, .8f, 100, 1, 10, StartState.DO_NOTHING, shoot: typeof(ShootParabolicEgg), fields: turret) },
		{ "ZombieWander", K (typeof(ZombieWander), MonsterType.CANCER, .6f, 50, 2, 10, StartState.WANDER, typeof(Steering)) },
	};

	// pool, name, size, doors, monsters, props (see items)
	static readonly string[][] rooms = {
		new[] { "StartPool", "StartRoom", "44", "2", "", "Passif Coin Coin Crate" },
		new[] { "EndPool", "EndRoom", "44", "2", "ZombieWander", "TpLevel Coin" },
		new[] { "ShopPool", "ShopRoom", "44", "2", "", "Shop Shop Shop" },
		new[] { "BonusPool", "BonusRoom1", "24", "1", "", "Passif Coin" },
		new[] { "BonusPool", "BonusRoom2", "24", "1", "", "Passif Crate" },
		new[] { "MainPool", "CrabRoom", "44", "3", "Cancer2 Cancer2 CancerDistance", "SpecialDoor Egg Egg Barrel" },
		new[] { "MainPool", "SharkRoom", "48", "3", "Dunkleosteus ZombieWander", "Prop Crate Billboard Coin" },
		new[] { "MainPool", "TurretRoom", "44", "3", "FlyingMonster Turret", "Beam Barrel Coin" },
		new[] { "MainPool", "HedgehogRoom", "48", "3", "Hellgehog HellgehogShooter", "FlameThrower Crate Egg" },
		new[] { "MainPool", "NestRoom", "44", "3", "TurretEgg", "SpecialDoor Passif TriggerZone" },
		new[] { "MainPool", "ControlRoom", "44", "3", "Cancer2", "Switch DoorSwitch SegmentDoor Lift" },
	};

	/// <summary>
	/// Per-room state shared between BuildRoom, the `items` builders and TpDoor. `doors` counts the
	/// doors placed so far, so each new door, including a SpecialDoor prop, takes the next wall
	/// slot.
	/// </summary>
	class Ctx
	{
		public Transform props, lights;
		public float w;
		public int doors;
	}

	/// <summary>
	/// Each builder gets the room context and a floor point `p` (y 0, local to PropsSpawners), and
	/// returns the object that BuildRoom records as a props spawner. The keys must match the names
	/// in the props column of `rooms`.
	/// </summary>
	static readonly Dictionary<string, Func<Ctx, Vector3, GameObject>> items = new Dictionary<string, Func<Ctx, Vector3, GameObject>> {
		{ "Coin", (c, p) => MakeLoot ("Coin", c.props, p, LootType.COIN, 5) },
		{ "Prop", (c, p) => MakeProp<Prop> ("Prop", c, p) },
		{ "Barrel", (c, p) => MakeProp<rProp_ExplosiveBarrel> ("ExplosiveBarrel", c, p) },
		{ "Crate", (c, p) => {
				// A Prop with a `box` component and a PopConsummable, whose pop chances add up to
				// 100 (20 none, 40 life, 40 armor).
				GameObject g = MakeProp<Prop> ("Crate", c, p);
				g.AddComponent<box> ();
				return B.Add<PopConsummable> (g, "life", lootLife, "armor", lootArmor, "nonePopChances", 20f, "lifePopChance", 40f, "armorPopChances", 40f).gameObject;
			}
		},
		{ "Egg", (c, p) => B.Add<PopCancerConsummable> (MakeProp<Prop> ("Egg", c, p), "cancerPrefab", cancerPrefab, "life", lootLife, "armor", lootArmor,
				"cancerPopChances", 40f, "nonePopChances", 10f, "lifePopChance", 30f, "armorPopChances", 20f).gameObject
		},
		{ "Passif", (c, p) => {
				// Raised one unit. MakeMesh is given no layer here, so it adds no collider itself.
				GameObject g = MakeMesh ("PassifObject", c.props, p + Vector3.up, Vector3.one);
				g.layer = LayerMask.NameToLayer ("Ignore Raycast");
				g.AddComponent<PassifObject> ();
				g.GetComponent<SphereCollider> ().isTrigger = true;
				return g;
			}
		},
		{ "Shop", (c, p) => {
				// The module floats 1.5 above the floor, with four blank child meshes and a
				// TextMesh price label one unit above it.
				GameObject g = B.Obj ("ShopModule", c.props, p + Vector3.up * 1.5f);
				g.layer = LayerMask.NameToLayer ("Ignore Raycast");
				foreach (string n in new[] { "Logo", "Screen", "Frame", "Base" })
					MakeMesh (n, g.transform, Vector3.zero, Vector3.one);
				B.Obj ("Price", g.transform, Vector3.up).AddComponent<TextMesh> ();
				// A new list is made for each shop, holding the textures Register created, one per
				// Product_Type name.
				B.Add<ShopModule> (g, "texList", new List<Texture> (shopTex));
				g.GetComponent<SphereCollider> ().isTrigger = true;
				g.GetComponent<SphereCollider> ().radius = 2.5f;
				return g;
			}
		},
		{ "TpLevel", (c, p) => B.Box ("TpLevel", c.props, p + Vector3.up * 1.5f, Vector3.one * 3, "Ignore Raycast", true).AddComponent<TpLevel> ().gameObject },
		{ "SpecialDoor", (c, p) => TpDoor (c, "isSpecial", true, "locked", true).gameObject },
		{ "SegmentDoor", (c, p) => MakeDoor<DoorInSegment> (c.props, p + Vector3.up * 3, 0, false, "isInGame", true).gameObject },
		{ "Billboard", (c, p) => {
				GameObject g = MakeMesh ("Billboard", c.props, p + Vector3.up * 3, new Vector3 (2, 1, .1f));
				g.AddComponent<NormalDrawer> ();
				return g.AddComponent<CameraFacingBillboard> ().gameObject;
			}
		},
		{ "Lift", (c, p) => B.Add<MovableObjectUpdate> (B.Box ("Lift", c.props, p + Vector3.up * .25f, new Vector3 (3, .5f, 3), "Ground"),
				"activate", true, "newPosition", p + Vector3.up * 3, "speedTimer", .5f).gameObject
		},
		{ "Beam", (c, p) => {
				// Only `p.z` is used, so the beam spans the room's width at x 0. Emitter and
				// receiver sit at ±(w/2 − 1.5). For w 44 that is ±20.5, 1.5 inside the wall
				// centres at ±22.
				GameObject g = B.Obj ("rTrap_Beam", c.props, new Vector3 (0, 1, p.z));
				GameObject e = B.Obj ("Emitter", g.transform, Vector3.left * (c.w / 2 - 1.5f));
				e.AddComponent<LineRenderer> ();
				GameObject r = B.Box ("Receiver", g.transform, Vector3.right * (c.w / 2 - 1.5f), Vector3.one * .5f);
				return B.Add<rTrap_Beam> (g, "emitter", e.transform, "receiver", r.transform, "particles", B.Effect ("Particles", g.transform)).gameObject;
			}
		},
		{ "FlameThrower", (c, p) => {
				// The hierarchy is Base > Rotor > Head > Cone, and each part goes into the named
				// fields of rTrap_FlameThrower. The 2×6×2 trigger cone is centred 3 above the
				// head, so it reaches 6 units upward from it.
				GameObject g = B.Obj ("rTrap_FlameThrower", c.props, p);
				GameObject b = MakeMesh ("Base", g.transform, Vector3.zero, Vector3.one);
				GameObject rotor = B.Obj ("Rotor", b.transform, Vector3.up * .5f);
				GameObject head = MakeMesh ("Head", rotor.transform, Vector3.up * .5f, Vector3.one * .5f);
				GameObject cone = B.Box ("Cone", head.transform, Vector3.up * 3, new Vector3 (2, 6, 2), "Ignore Raycast", true);
				cone.AddComponent<rTrap_FlameThrower_Cone> ();
				return B.Add<rTrap_FlameThrower> (g, "thrower_Base", b, "thrower_Rotor", rotor, "thrower_Head", head, "cone", cone).gameObject;
			}
		},
		{ "Switch", (c, p) => {
				// A trigger sphere of radius 3. It drives an event that spawns a Cancer2 and lifts
				// a separate platform, built at p + (−4, 0.25, 3) on the Ground layer.
				GameObject g = B.Obj ("Switch", c.props, p + Vector3.up);
				g.layer = LayerMask.NameToLayer ("Ignore Raycast");
				SphereCollider s = g.AddComponent<SphereCollider> ();
				s.isTrigger = true;
				s.radius = 3;
				MakeMesh ("Mesh", g.transform, Vector3.zero, Vector3.one).AddComponent<SmoothIllumin> ();
				B.Effect ("Holo", B.Obj ("Holo_Parent", g.transform, Vector3.up).transform);
				GameObject platform = B.Box ("Platform", c.props, p + new Vector3 (-4, .25f, 3), new Vector3 (3, .5f, 3), "Ground");
				// `gateLocked` true and `locks` false: the gate starts locked, and the event later
				// opens it by autoOpen.
				return MakeEvent<SwitchEvent> (g, c, p, "Cancer2", true, false, platform).gameObject;
			}
		},
		{ "TriggerZone", (c, p) => MakeEvent<TriggerEvent> (B.Box ("TriggerEvent", c.props, p + Vector3.up * 1.5f, new Vector3 (6, 3, 6), "Ignore Raycast", true),
				c, p, "Flyer", false, true).gameObject
		},
		{ "DoorSwitch", (c, p) => {
				// MakeEvent adds a LinkEvent on this same trigger box, and then DoorSwitch is
				// added next to it.
				GameObject g = B.Box ("DoorSwitch", c.props, p + Vector3.up, Vector3.one * 2, "Ignore Raycast", true);
				MakeEvent<LinkEvent> (g, c, p, "ZombieWander", true, false);
				return g.AddComponent<DoorSwitch> ().gameObject;
			}
		},
	};

	/// <summary>
	/// One controller shared by every monster's Animator, built once in Register.
	/// </summary>
	static RuntimeAnimatorController controller;
	static GameObject cancerPrefab, lootLife, lootArmor;
	static Texture[] shopTex;
	static PrefabList prefabList;
	/// <summary>
	/// The x position of the next room. It is reset by Build, so the first room of each build sits
	/// at x 0.
	/// </summary>
	static float nextX;

	/// <summary>The monster bullets (MBulletSO), the mutation textures and the prefabs the rooms point at.</summary>
	public static void Register ()
	{
		// Three legacy states. Nothing loops, WindUp exits to Attack, and Attack exits back to
		// Nothing.
		controller = new RuntimeAnimatorController { name = "Monster" };
		controller.AddState ("Nothing", Clip ("Nothing", 1, true));
		controller.AddState ("WindUp", Clip ("WindUp", .5f)).AddExitTransition ("Attack");
		controller.AddState ("Attack", Clip ("Attack", .5f)).AddExitTransition ("Nothing");
		// Covers MonsterType values 0–3 and MPassifType values 1–3, which makes twelve 1×1
		// textures. Each is named by its two enum names, lowercased and joined.
		for (int i = 0; i < 4; i++)
			for (int j = 1; j < 4; j++) {
				string n = ((MonsterType)i).ToString ().ToLower () + ((MPassifType)j).ToString ().ToLower ();
				Host.RegisterResource ("MonsterMutationTex/" + n, new Texture2D (1, 1) { name = n });
			}
		// One texture per ShopModule.Product_Type name, prefixed "shop_". The Shop builder copies
		// this array into each module.
		shopTex = Array.ConvertAll (Enum.GetNames (typeof(ShopModule.Product_Type)), n => (Texture)new Texture2D (1, 1) { name = "shop_" + n });
		// The loot prefabs give 25 each and have no parent. Crate and Egg props reference them as
		// life and armor drops.
		lootLife = B.Prefab (MakeLoot ("LootLife", null, Vector3.zero, LootType.LIFE, 25));
		lootArmor = B.Prefab (MakeLoot ("LootArmor", null, Vector3.zero, LootType.ARMOR, 25));
		// cancerPrefab is built before the bullet list, because the egg bullet's Pop component is
		// given this prefab.
		cancerPrefab = B.Prefab (MakeMonster ("Cancer2", null, Vector3.zero));
		// Five bullet prefabs. Only Parabolic and Egg get a non-kinematic body; the rest are
		// kinematic.
		var list = ScriptableObject.CreateInstance<MonsterBulletList> ();
		list.bulletList = new[] {
			Bullet<MFowardBullet> ("Foward", false),
			Bullet<MParabolicBullet> ("Parabolic", true),
			Bullet<MCurveBullet> ("Curve", false),
			Bullet<MEggBullet> ("Egg", true, g => B.Add<Pop> (g, "cancerPrefab", cancerPrefab)),
			Bullet<MonsterBullet> ("Laser", false),
		};
		Host.RegisterResource ("MBulletSO", list);
	}

	/// <summary>The game scene: GameManager, then the LevelContainer with its pools of rooms and corridors.</summary>
	public static void Build ()
	{
		// Resetting `nextX` keeps room placement the same each time Build runs.
		nextX = 0;
		GameObject gm = B.Obj ("GameManager");
		// Register must have run before this, or `cancerPrefab` is still null here.
		B.Add<MonsterManager> (gm, "CancerPrefab", cancerPrefab);
		GameObject lc = B.Obj ("LevelContainer");
		// Every LevelPrefab is added to this one list, and each room's PrefabSecuriser points back
		// at it.
		prefabList = ScriptableObject.CreateInstance<PrefabList> ();
		prefabList.InitList (8);
		var pools = new Dictionary<string, PoolContainer> ();
		// These names must cover every pool named in the first column of `rooms` and both corridor
		// pools, or the `pools` lookup throws.
		foreach (string p in new[] { "StartPool", "EndPool", "ShopPool", "BonusPool", "CorridorsPool3", "CorridorsPool4", "MainPool" }) {
			pools [p] = B.Obj (p, lc.transform).AddComponent<PoolContainer> ();
			pools [p].Init (8);
		}
		// LevelContainer is added once all seven pool children exist, before any room is built.
		lc.AddComponent<LevelContainer> ();
		foreach (string[] r in rooms)
			BuildRoom (pools [r [0]], r [1], int.Parse (r [2]), int.Parse (r [3]), r [4], r [5]);
		// Sixteen corridors of width 20. Even `i` goes to CorridorsPool3 with 3 doors and odd `i`
		// to CorridorsPool4 with 4 doors. The suffix is `i/2`, so i 5 gives "Corridor4_2". Each
		// corridor is deactivated after it is built.
		for (int i = 0; i < 16; i++)
			BuildRoom (pools ["CorridorsPool" + (3 + i % 2)], "Corridor" + (3 + i % 2) + "_" + i / 2, 20, 3 + i % 2, "", "").SetActive (false);
		// nbRooms is read only after every room has been added to its pool, and GameManager is
		// added last, once the rooms exist.
		B.Add<GameManager> (gm, "ld", new LevelDatas { nbRooms = pools ["MainPool"].levelPrefabs.Count, nbShops = 1, simulus = 0 }, "tileSize", 8,
			"video", gm.AddComponent<VideoPlayer> (), "feedbackAudioSource", gm.AddComponent<AudioSource> (), "randomSeed", World.Seed);
	}

	/// <summary>A room object, far from the others, with its LevelPrefab (size, spawners) added to its pool.
	/// Corridors (no monsters) wait inactive until a level uses them.</summary>
	static GameObject BuildRoom (PoolContainer pool, string name, float w, int doors, string monsters, string props)
	{
		// Rooms are 200 apart along x. The widest size in `rooms` is 48, so the rooms never
		// overlap.
		GameObject go = B.Obj (name, pool.transform, Vector3.right * nextX);
		nextX += 200;
		go.layer = LayerMask.NameToLayer ("Ignore Raycast");
		// The LevelPrefab's extent is w × 10 × w, the same footprint as the floor built below.
		var lp = new LevelPrefab (new Vector3 (w, 10, w));
		lp.LinkToPrefab (go);
		pool.AddPair (go, lp);
		prefabList.prefabList.Add (lp);
		B.Add<PrefabSecuriser> (go, "linkedList", prefabList);
		Transform enemies = B.Obj ("EnemiesSpawners", go.transform).transform;
		var c = new Ctx { w = w, props = B.Obj ("PropsSpawners", go.transform).transform, lights = B.Obj ("Lights", go.transform).transform };
		Transform walls = B.Obj ("Walls", go.transform).transform;
		// The floor's top face is at y 0. The ceiling box spans y 10.4–11.4.
		B.Box ("Floor", walls, Vector3.down * .5f, new Vector3 (w, 1, w), "Ground");
		B.Box ("Ceiling", walls, Vector3.up * 10.9f, new Vector3 (w, 1, w), "Wall");
		Vector3[] sides = { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };
		string[] names = { "South", "North", "West", "East" };
		// Walls are 10 high and centred at ±w/2. South and north run w+2 along x, and west and
		// east run w+2 along z, so the corners overlap.
		for (int i = 0; i < 4; i++)
			B.Box ("WallContainer" + names [i], walls, sides [i] * w / 2 + Vector3.up * 5, i < 2 ? new Vector3 (w + 2, 10, 1) : new Vector3 (1, 10, w + 2), "Wall").AddComponent<Wall> ();
		B.Obj ("StaticLights", c.lights).AddComponent<Light> ();
		GameObject light = B.Obj ("Light", c.lights, Vector3.up * 9);
		light.AddComponent<Light> ();
		light.AddComponent<LensFlare> ();
		B.Add<BrightnessOverTime> (light, "range", new Vector2 (.5f, 1.5f));
		// Room doors take the first slots. SpecialDoor props then continue from the same counter.
		for (int i = 0; i < doors; i++)
			TpDoor (c);
		string[] ms = monsters.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ms.Length; i++) {
			// Monsters are spread evenly across the width at z = w/4. For w 44 with three
			// monsters: x = −22 + (i+1)·11, which gives −11, 0 and 11.
			GameObject m = MakeMonster (ms [i], enemies, new Vector3 (-w / 2 + (i + 1) * w / (ms.Length + 1), 0, w / 4));
			lp.enemySpawners.Add (new Spawner (m, m.transform));
		}
		string[] ps = props.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ps.Length; i++) {
			// Props sit in rows of four, going south from z −w/4 in steps of 6. For w 44: x = −16,
			// −5.33, 5.33, 16, and the fifth prop starts a new row at z −17.
			GameObject g = items [ps [i]] (c, new Vector3 (-w / 2 + 6 + (i % 4) * (w - 12) / 3, 0, -w / 4 - (i / 4) * 6));
			lp.propsSpawners.Add (new Spawner (g, g.transform));
		}
		return go;
	}

	/// <summary>A monster of the kind, its centre raised off the floor, facing the room's south.</summary>
	static GameObject MakeMonster (string key, Transform parent, Vector3 pos, bool byEvent = false)
	{
		// An unknown key throws here.
		Kind k = kinds [key];
		// A FlyingMonster always floats 4 up. Any other monster sits at r + 0.05, so its sphere
		// collider just clears the floor.
		GameObject g = B.Obj (k.type.Name, parent, pos + Vector3.up * (k.type == typeof(FlyingMonster) ? 4 : k.r + .05f));
		// A yaw of 180 faces −z, toward the south wall.
		g.transform.localRotation = Quaternion.Euler (0, 180, 0);
		g.layer = LayerMask.NameToLayer ("Monster");
		g.AddComponent<SphereCollider> ().radius = k.r;
		var stat = new LivingStat ();
		stat.MaxLife.Value = k.life;
		stat.MoveSpeed.Value = k.speed;
		stat.DamagePrimary.Value = k.damage;
		var m = (Monster)g.AddComponent (k.type);
		m.m_statBase = stat;
		m.mType = k.mType;
		// Monsters spawned by an event always start AUTO and are flagged activeByEvent. All others
		// use their kind's start state.
		m.levelDesignData = new MonsterData { startState = byEvent ? StartState.AUTO : k.start, height = 4, activeByEvent = byEvent };
		SetAll (m, k.fields);
		g.AddComponent<Animator> ().runtimeAnimatorController = controller;
		// The blank mesh's bounds are 2r on each side, matching the sphere collider's diameter.
		g.AddComponent<MeshFilter> ().sharedMesh = new Mesh { name = key, bounds = new Bounds (Vector3.zero, Vector3.one * 2 * k.r) };
		g.AddComponent<MeshRenderer> ();
		g.AddComponent<SmoothIllumin> ();
		B.Obj ("skin_root", g.transform);
		// A small kinematic trigger child, radius 0.4r, sits r above the monster's centre on its
		// own layer.
		GameObject w = B.Obj ("Weakness", g.transform, Vector3.up * k.r);
		w.layer = LayerMask.NameToLayer ("Weakness");
		SphereCollider ws = w.AddComponent<SphereCollider> ();
		ws.radius = k.r * .4f;
		ws.isTrigger = true;
		Rigidbody wb = w.AddComponent<Rigidbody> ();
		wb.isKinematic = true;
		wb.useGravity = false;
		w.AddComponent<Weakness> ();
		// SurfaceSteering also gets stickSpeed. Every other steering component gets only
		// maxForceFactor.
		if (k.steer != null)
			SetAll (g.AddComponent (k.steer), k.steer == typeof(SurfaceSteering) ? new object[] { "maxForceFactor", 3f, "stickSpeed", .05f } : new object[] { "maxForceFactor", 3f });
		if (k.shoot != null) {
			// The bullet spawn point sits r/2 up and r/2 forward, on the side the monster faces.
			B.Obj ("loc_bulletSpawn", g.transform, new Vector3 (0, k.r * .5f, k.r * .5f));
			Component s = g.AddComponent (k.shoot);
			// Every shooter gets the same tuning. Only chargeTime differs, taken from the kind.
			SetAll (s, "chargeTime", k.charge, "reloading", 2f, "fireRate", .8f, "nbBullet", 3, "speed", 12f, "sfxName", "", "anticipationMax", .5f, "distanceError", .5f);
			if (s is ShootCurveData)
				B.Set (s, "curve", new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, .4f), new Keyframe (1, 0)));
		}
		return g;
	}

	/// <summary>A door on the next free wall slot, facing into the room, with its teleport box.</summary>
	static Door TpDoor (Ctx c, params object[] fields)
	{
		// Slots cycle south, north, west, east. Each full cycle of four shifts the door 8 along
		// its wall (a = i/4·8). For w 44, h is 20.5: door 0 goes to (0,3,−20.5) at yaw 0, and door
		// 5 goes to (−8,3,20.5) at yaw 180.
		int i = c.doors++;
		float h = c.w / 2 - 1.5f, a = i / 4 * 8;
		Vector3[] at = { new Vector3 (a, 3, -h), new Vector3 (-a, 3, h), new Vector3 (-h, 3, a), new Vector3 (h, 3, -a) };
		return MakeDoor<Door> (c.props, at [i % 4], new[] { 0f, 180f, 90f, -90f } [i % 4], true, fields);
	}

	/// <summary>A door: child 0 its compass mesh, "group_doors" its panels, "doorTp" the box that teleports; a trigger in front.</summary>
	static T MakeDoor<T> (Transform parent, Vector3 pos, float yaw, bool tp, params object[] fields) where T : Door
	{
		// The yaw is chosen so that local +z points into the room. The front trigger at local z +1
		// therefore lies on the room side.
		GameObject g = B.Obj (typeof(T).Name, parent, pos);
		g.transform.localRotation = Quaternion.Euler (0, yaw, 0);
		g.layer = LayerMask.NameToLayer ("Ignore Raycast");
		GameObject compass = MakeMesh ("compassRenderer", g.transform, Vector3.up * 2, Vector3.one);
		// The compass mesh starts hidden, and its renderer is handed to the Door below.
		compass.SetActive (false);
		MakeMesh ("group_doors", g.transform, Vector3.down, new Vector3 (3, 4, .2f));
		// Only wall doors get the doorTp box. Event gates and segment doors pass `tp` false.
		if (tp)
			B.Box ("doorTp", g.transform, new Vector3 (0, -1, -.5f), new Vector3 (3, 4, .4f)).AddComponent<doorTp> ();
		BoxCollider t = g.AddComponent<BoxCollider> ();
		t.isTrigger = true;
		t.center = new Vector3 (0, -1, 1);
		t.size = new Vector3 (4, 4, 3);
		Animation anim = g.AddComponent<Animation> ();
		foreach (string n in new[] { "doors_open", "doors_close" })
			anim.AddClip (Clip (n, .5f), n);
		// The serialized fields are set after every child exists, and compassRenderer is assigned
		// after them.
		T d = B.Add<T> (g, fields);
		d.compassRenderer = compass.GetComponent<MeshRenderer> ();
		return d;
	}

	/// <summary>A level event on g: a gate it sets, a monster it spawns (kept in Lights), and an object it moves.</summary>
	static T MakeEvent<T> (GameObject g, Ctx c, Vector3 p, string monster, bool gateLocked, bool locks, GameObject moved = null) where T : LinkEvent
	{
		// The gate is placed 5 north of the trigger point, at door height 3.
		DoorEvent gate = MakeDoor<DoorEvent> (c.props, p + new Vector3 (0, 3, 5), 0, false, "isInGame", true, "locked", gateLocked);
		// The spawned monster is parented under Lights, not EnemiesSpawners, so BuildRoom never
		// lists it as an enemy spawner.
		GameObject m = MakeMonster (monster, c.lights, p + new Vector3 (4, 0, 3), true);
		// With no object to move, an empty array is passed. Otherwise the object rises 2 units
		// from its current local position.
		var moves = moved == null ? new LinkEvent.MovableObject[0] : new[] { new LinkEvent.MovableObject {
				targetObject = moved, newPosition = moved.transform.localPosition + Vector3.up * 2, easing = Ease.EASE_TYPE.LINEAR
			} };
		// When `locks` is false the linked door opens itself. When it is true the door is locked
		// and autoOpen is off.
		return B.Add<T> (g, "monsterSpawner", new[] { m }, "door", new[] { new LinkEvent.LinkedDoor { doorTarget = gate, locked = locks, autoOpen = !locks } },
			"movableObjects", moves, "playSFX", true);
	}

	/// <summary>
	/// Giving MakeMesh the Props layer makes it add a matching 1×1×1 box collider, centred half a
	/// unit up so it rests on the floor.
	/// </summary>
	static GameObject MakeProp<T> (string name, Ctx c, Vector3 p) where T : Prop
	{
		GameObject g = MakeMesh (name, c.props, p + Vector3.up * .5f, Vector3.one, "Props");
		g.AddComponent<T> ();
		return g;
	}

	/// <summary>
	/// A 0.5 trigger box on Ignore Raycast. `value` is the amount the loot grants.
	/// </summary>
	static GameObject MakeLoot (string name, Transform parent, Vector3 p, LootType type, uint value)
	{
		GameObject g = MakeMesh (name, parent, p + Vector3.up * .5f, Vector3.one * .5f, "Ignore Raycast");
		g.GetComponent<BoxCollider> ().isTrigger = true;
		return B.Add<Loot> (g, "lootType", type, "value", value).gameObject;
	}

	/// <summary>An object with a blank mesh of that size and, when a layer is given, a box collider of the same size.</summary>
	static GameObject MakeMesh (string name, Transform parent, Vector3 pos, Vector3 size, string layer = null)
	{
		// A box collider is added only when a layer is given. Its size matches the mesh bounds.
		GameObject g = layer == null ? B.Obj (name, parent, pos) : B.Box (name, parent, pos, size, layer);
		g.AddComponent<MeshFilter> ().sharedMesh = new Mesh { name = name, bounds = new Bounds (Vector3.zero, size) };
		g.AddComponent<MeshRenderer> ();
		return g;
	}

	/// <summary>
	/// `body` decides whether physics moves the bullet. Gravity is always off, and the trigger
	/// sphere has radius 0.25.
	/// </summary>
	static GameObject Bullet<T> (string name, bool body, Action<GameObject> more = null) where T : MonsterBullet
	{
		GameObject g = MakeMesh ("MBullet" + name, null, Vector3.zero, Vector3.one * .5f);
		g.layer = LayerMask.NameToLayer ("Bullet");
		Rigidbody rb = g.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.isKinematic = !body;
		SphereCollider s = g.AddComponent<SphereCollider> ();
		s.radius = .25f;
		s.isTrigger = true;
		g.AddComponent<T> ();
		// An optional hook to add extra components before the object becomes a prefab.
		if (more != null)
			more (g);
		return B.Prefab (g);
	}

	/// <summary>
	/// The same pair walk as B.Add, for objects that already exist. A trailing unpaired entry is
	/// ignored.
	/// </summary>
	static void SetAll (object o, params object[] fields)
	{
		for (int i = 0; i + 1 < fields.Length; i += 2)
			B.Set (o, (string)fields [i], fields [i + 1]);
	}

	/// <summary>
	/// Clips are legacy and hold no curves, only a length and a wrap mode (Loop or Once).
	/// </summary>
	static AnimationClip Clip (string name, float length, bool loop = false)
	{
		return new AnimationClip { name = name, length = length, legacy = true, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
	}
}
