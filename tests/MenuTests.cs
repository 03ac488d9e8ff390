/*
 * Walks the menu and loadout scenes through clicks and frame steps. Play fades the menu into the
 * loadout, and Exit asks the host to quit. Choosing two weapons enables Play, which stores them in
 * GameManager before the game scene loads, and Back returns to the menu. Each test restarts with
 * Play.Start and gives each fade 60 steps.
 */
using Obtavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1 main menu, J2 loadout.
public class MenuTests
{
	[Fact]
	public void PlayFadesToTheLoadoutAndExitQuits ()
	{
		Play.Start ();
		Assert.Equal ("menu", Host.SceneName);
		Host.Click ("Play");
		Host.Step (60);
		Assert.Equal ("loadout", Host.SceneName);
		Play.Start ();
		Host.Click ("Exit");
		Assert.True (Host.QuitRequested);
		Play.NoScriptError ();
	}

	[Fact]
	public void LoadoutSelectsBothWeaponsThenPlayStoresThemAndLoadsTheGame ()
	{
		Play.Start ();
		Host.Click ("Play");
		Host.Step (60);
		var play = Play.Find<Button> ("Play");
		var list = Play.Find<WeaponListManager> ("WeaponList");
		Host.Hover ("LaserGun");
		Assert.Equal ("Wireframe", Play.Find<MeshRenderer> ("Weapon").sharedMaterials [0].name);
		Host.Click ("Shotgun");
		Host.Step ();
		Assert.Equal (3, list.selected);
		Assert.Equal ("Shotgun", Play.Find<MeshFilter> ("Weapon").sharedMesh.name);
		// With one weapon chosen Play stays disabled; the second pick below enables it.
		Assert.False (play.interactable);
		Host.Click ("GrenadeLauncher");
		Host.Step ();
		Assert.True (play.interactable);
		Host.Click ("Play");
		Host.Step (60);
		Assert.Equal ("Shotgun", GameManager.primary);
		Assert.Equal ("GrenadeLauncher", GameManager.secondary);
		Assert.Equal ("scene", Host.SceneName);
	}

	[Fact]
	public void BackFadesToTheMenu ()
	{
		Play.Start ();
		Host.Click ("Play");
		Host.Step (60);
		Host.Click ("Back");
		Host.Step (60);
		Assert.Equal ("menu", Host.SceneName);
		Play.NoScriptError ();
	}
}
