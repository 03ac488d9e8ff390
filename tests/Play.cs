using System.Linq;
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
}
