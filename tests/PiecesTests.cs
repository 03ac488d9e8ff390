/*
 * Exercises standalone game pieces by calling them directly: a material cache, maths and direction
 * helpers, shot interception and launch velocity, a stats store and item lookup, a wheel
 * controller, a door-viewing camera and a demo camera. Scene-bound tests first build a world with
 * Play.Start or Play.ToLevel, then advance frames with Host.Step and read back transforms,
 * materials and velocities. Parallel test execution is turned off for the assembly, so these
 * tests, which share static instances such as StatsTracker.st and the one Host, run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.ItemDictionary;
using DorviLix;
using Obtavik;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// J20: the pieces offered to other code, called directly.
public class PiecesTests
{
	[Fact]
	public void MaterialFactoryCachesOneMaterialPerShaderAndDestroysThemOnDispose ()
	{
		var factory = new MaterialFactory ();
		Material bloom = factory.Get ("Hidden/Bloom");
		// A second Get with the same shader name returns the cached instance instead of building
		// another.
		Assert.Same (bloom, factory.Get ("Hidden/Bloom"));
		Assert.Equal ("PostFX - Bloom", bloom.name);
		factory.Dispose ();
		// Destroy takes effect at the end of a frame, so one step is needed before the destroyed
		// check holds.
		Host.Step ();
		// Unity's overloaded equality reports a destroyed object as null even though the C#
		// reference remains.
		Assert.True (bloom == null);
		// Dispose also empties the cache, so the same name now builds a new material.
		Assert.NotSame (bloom, factory.Get ("Hidden/Bloom"));
	}

	[Fact]
	public void MathsUtilAndLevelDirectionComputeTheirValues ()
	{
		// [0,10] and [5,20] overlap by 5, which comes back negated as −5; the disjoint [0,4] and
		// [5,20] give 0.
		Assert.Equal (-5, MathsUtil.rangeIntersect (0, 10, 5, 20));
		Assert.Equal (0, MathsUtil.rangeIntersect (0, 4, 5, 20));
		// The result is 10, not the nearest multiple 5, so 7 rounds up to the next multiple of 5.
		Assert.Equal (10f, MathsUtil.roundm (7, 5));
		Assert.Equal (7, MathsUtil.getAbsOpti (-7));
		// Grid x becomes world x and grid y becomes negative world z, with y left at 0.
		Assert.Equal (new Vector3 (2, 0, -3), MathsUtil.gridToWorld (new Vector2 (2, 3)));
		var list = new List<int> { 1, 2, 3, 4, 5 };
		MathsUtil.Shuffle (list);
		// After sorting, the list matches the original, which shows that Shuffle only reorders and
		// never loses or duplicates elements.
		list.Sort ();
		Assert.Equal (new[] { 1, 2, 3, 4, 5 }, list);
		Assert.Equal ("North", LevelDirection.GetDirString (LevelDirection.NORTH));
		Assert.Equal (LevelDirection.EAST, LevelDirection.InverseDir (LevelDirection.WEST));
		// 7 comes back as −1 instead of a direction.
		Assert.Equal (-1, LevelDirection.InverseDir (7));
	}

	[Fact]
	public void BallisticInterceptsAMovingTarget ()
	{
		// A target at 10 on x moving at 1/s along z, a shot of speed 2 from the origin.
		Vector3? hit = Ballistic.impactInterception (new Vector3 (10, 0, 0), new Vector3 (0, 0, 1), Vector3.zero, 2f);
		// Worked case: the target is at (10,0,t) and the shot covers 2t, so 100 + t² = 4t², t ≈
		// 5.774 and the hit is (10,0,5.774) with magnitude ≈ 11.547 = 2t.
		Assert.True (hit.HasValue);
		// The target moves 1 unit per second along z, so the hit's z equals the flight time.
		float t = hit.Value.z;
		Assert.Equal (2f * t, hit.Value.magnitude, 3);
		// A target running away at 5, faster than the shot's speed of 2, cannot be reached and
		// gives null.
		Assert.Null (Ballistic.impactInterception (new Vector3 (10, 0, 0), new Vector3 (5, 0, 0), Vector3.zero, 2f));
	}

	[Fact]
	public void StatsTrackerAndItemDictionaryReturnWhatTheyHold ()
	{
		StatsTracker.st.SetInt ("kills", 3);
		StatsTracker.st.SetString ("weapon", "Shotgun");
		Assert.Equal (3, StatsTracker.st.GetInt ("kills"));
		Assert.Equal ("Shotgun", StatsTracker.st.GetString ("weapon"));
		// An unknown key reads as 0, but a key stored as an int cannot be read as a float, so
		// stored values keep their type.
		Assert.Equal (0f, StatsTracker.st.GetFloat ("missing"));
		Assert.Throws<System.InvalidCastException> (() => StatsTracker.st.GetFloat ("kills"));
		var items = new Items_GlobalDictionary ();
		Assert.Equal ("laserGun", items.getItem (1, 0b1000).name);
		// A non-matching pair, or an unknown first argument, yields null instead of throwing.
		Assert.Null (items.getItem (1, 0b11));
		Assert.Null (items.getItem (4, 1));
	}

	[Fact]
	public void ExampleWheelControllerSpinsWithTheArrowsAndWritesTheMotionAmount ()
	{
		Play.Start ();
		var wheel = new GameObject ("Wheel");
		Rigidbody body = wheel.AddComponent<Rigidbody> ();
		body.useGravity = false;
		var renderer = new GameObject ("Motion").AddComponent<MeshRenderer> ();
		var shared = new Material (Shader.Find ("Standard"));
		renderer.sharedMaterial = shared;
		var controller = wheel.AddComponent<ExampleWheelController> ();
		controller.acceleration = 50f;
		controller.motionVectorRenderer = renderer;
		Host.Press (KeyCode.UpArrow);
		// 10 frames of 0.02 s at acceleration 50 add about 50 × 0.2 = 10 rad/s, hence the range
		// around −10.
		Host.Step (10);
		// Spun backwards about x: a positive amount of its speed over 100 rad/s.
		Assert.InRange (body.angularVelocity.x, -10.5f, -8f);
		// The written amount is the spin speed divided by 100, sign flipped, so −10 rad/s gives
		// 0.1.
		Assert.Equal (-body.angularVelocity.x / 100f, renderer.material.GetFloat ("_MotionAmount"), 2);
		Host.Step (100);
		Host.Release (KeyCode.UpArrow);
		Assert.True (body.angularVelocity.x < -25f);
		// Past −25 rad/s the amount stays at 0.25, so it is clamped.
		Assert.Equal (0.25f, renderer.material.GetFloat ("_MotionAmount"));
		// Writes go through renderer.material, Unity's per-renderer copy, so the shared material
		// keeps its own value.
		Assert.Equal (0f, shared.GetFloat ("_MotionAmount"));
		Host.Press (KeyCode.DownArrow);
		Host.Step (200);
		// Holding Down long enough reverses the spin, and the amount clamps at the negative bound.
		Assert.Equal (-0.25f, renderer.material.GetFloat ("_MotionAmount"));
	}

	[Fact]
	public void DoorViewerFilmsFromTheDoorAsThePlayerStandsToItsTarget ()
	{
		Play.ToLevel ();
		Obtavik.Door door = Play.Find<Obtavik.RoomManager> ("StartRoom").portes [0];
		Transform player = Obtavik.GameManager.gm.GetPlayer ().transform;
		DoorViewer.FilmDoor (door);
		Host.Step ();
		Camera viewer = Play.Find<Camera> ("CameraDoorViewer");
		Assert.Equal (-1000f, viewer.depth);
		// The viewer sits at the door plus the offset from the player to the door's target, and
		// its rotation is the door's rotation applied to the main camera's.
		Assert.Equal (door.transform.position + door.target.transform.position - player.position, viewer.transform.position);
		Assert.Equal (door.transform.rotation * Camera.main.transform.rotation, viewer.transform.rotation);
		DoorViewer.StopFilming ();
		Assert.False (viewer.gameObject.activeSelf);
		DoorViewer.FilmDoor (door.target);
		Host.Step ();
		// Filming again reuses the deactivated camera instead of making a second one.
		Assert.Same (viewer, Object.FindObjectsOfType<Camera> ().Single (c => c.name == "CameraDoorViewer"));
		// With the door and target swapped, the same formula applies to the other side.
		Assert.Equal (door.target.transform.position + door.transform.position - player.position, viewer.transform.position);
	}

	[Fact]
	public void CameraDemoModeTurnsToTheGivenRoomAndFliesNearIt ()
	{
		Play.Start ();
		var room = new GameObject ("Room").AddComponent<Obtavik.RoomManager> ();
		room.transform.position = new Vector3 (100, 0, 0);
		var demo = new GameObject ("Demo").AddComponent<Obtavik.CameraDemoMode> ();
		Host.Step ();
		demo.GiveRoom (room);
		Vector3 target = room.transform.position + Vector3.up;
		// Still turning before its 1.5 s are over.
		Host.Step (25);
		// 25 frames is 0.5 s, so the camera is still more than 5° off the target.
		Assert.True (Vector3.Angle (demo.transform.forward, target - demo.transform.position) > 5f);
		Host.Step (100);
		Assert.True (Vector3.Distance (demo.transform.position, target) < 10f);
		// After 2.5 s in total, it is within 10 units and aims within 1° at the point one unit
		// above the room.
		Assert.True (Vector3.Angle (demo.transform.forward, target - demo.transform.position) < 1f);
	}

	[Fact]
	public void ParabolicLaunchVelocityLandsOnTheTarget ()
	{
		Vector3 v = Parabolic.BallisticVel (new Vector3 (10, 0, 0), Vector3.zero, 45f);
		// The launch keeps the requested 45° elevation, in the plane toward the target.
		Assert.Equal (45f, Vector3.Angle (v, Vector3.right), 2);
		// Back at height 0 after 2 vy / g, having gone 10 along x.
		float g = -Physics.gravity.y, t = 2f * v.y / g;
		Assert.Equal (10f, v.x * t, 3);
		Assert.Equal (0f, v.z);
		// A target too far below for the angle: no velocity.
		Assert.True (float.IsNaN (Parabolic.BallisticVel (new Vector3 (1, -10, 0), Vector3.zero, 45f).y));
	}
}
