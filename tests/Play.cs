using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;

/// <summary>Drives the start's own scenes through the host surface, as a player would.</summary>
static class Play
{
	public static void Start (int seed = 3)
	{
		World.Start (seed);
		Host.Step ();
	}

	/// <summary>From the menu through the loadout into level 1 with the two weapons.</summary>
	public static void ToLevel (string primary = "AssaultRifle", string secondary = "RocketLauncher", int seed = 3)
	{
		Start (seed);
		Host.Click ("Play");
		Host.Step (60);
		Host.Click (primary);
		Host.Click (secondary);
		Host.Step ();
		Host.Click ("Play");
		Host.Step (80);
		Assert.Equal ("scene", Host.SceneName);
	}

	public static T Find<T> (string name) where T : Component
	{
		return Object.FindObjectsOfType<T> ().First (c => c.name == name);
	}

	public static void NoScriptError () { Assert.Empty (Host.Errors); }

	public static Player_Move Player { get { return GameManager.player.GetComponent<Player_Move> (); } }

	/// <summary>Holds a key for some frames, releases it and lets one more frame pass.</summary>
	public static void Key (KeyCode k, int frames = 1)
	{
		Host.Press (k);
		Host.Step (frames);
		Host.Release (k);
		Host.Step ();
	}

	public static bool OnScreen (string text) { return World.Screen ().Any (t => t.Contains (text)); }

	public static RoomManager Room (string name)
	{
		return GameObject.Find ("LevelContainer").GetComponentsInChildren<RoomManager> (true).First (r => r.name == name);
	}
}
