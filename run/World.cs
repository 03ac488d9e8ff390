using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The host's part: registers the scenes and the assets, then loads scene 0.</summary>
public static class World
{
	/// <summary>The game's seed, given to GameManager when the game scene is built (0: a new one).</summary>
	public static int Seed;

	static bool assets;

	public static void Start (int seed)
	{
		Host.Reset ();
		Seed = seed;
		Host.RegisterScene (0, "menu", Menus.BuildMenu);
		Host.RegisterScene (1, "loadout", Menus.BuildLoadout);
		Host.RegisterScene (2, "scene", () => {
			GameScene.Build ();
			Hud.Build ();
		});
		// The project's script execution order: the view turns before the body copies its yaw, and the
		// score listens before GameManager posts a level's score.
		Host.ExecutionOrder [typeof(Camera_Move)] = -10;
		Host.ExecutionOrder [typeof(ScoreManager)] = -5;
		if (!assets)
			Host.Build (() => {
				PlayerAssets.Register ();
				GameScene.Register ();
				Hud.Register ();
			});
		assets = true;
		Host.LoadScene (0);
	}

	/// <summary>What the screen shows: every active UI text and text mesh that is not empty.</summary>
	public static List<string> Screen ()
	{
		return Object.FindObjectsOfType<UnityEngine.UI.Text> ().Select (t => t.text)
			.Concat (Object.FindObjectsOfType<TextMesh> ().Select (t => t.text))
			.Where (t => !string.IsNullOrEmpty (t)).ToList ();
	}
}
