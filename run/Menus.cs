/*
 * Builds two scenes from code: the main menu with Play and Exit buttons, and the loadout screen.
 * Each builder starts from Scene, which makes a camera and an empty canvas, then parents its UI to
 * that canvas. The loadout runs the same steps for side 0 and side 1: a preview model driven by a
 * ModelUpdater, and a vertical list of items. Each item's click and pointer events go to its
 * ListedItem and to the side's WeaponListManager. The lists take their materials and labels in
 * item order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Scenes 0 (main menu) and 1 (loadout: two weapon lists with their previews).</summary>
public static class Menus
{
	/// <summary>
	/// Row 0 fills the "Weapon" side and row 1 the "Accessory" side; the row index is also cast to
	/// ListedItem.WeaponType, so reordering rows changes each list's type.
	/// </summary>
	static readonly string[][] weapons = {
		new[] { "SemiAutoRifle", "AssaultRifle", "LaserGun", "Shotgun", "Machinegun" },
		new[] { "Bumper", "FlameThrower", "GrenadeLauncher", "RocketLauncher" }
	};

	/// <summary>
	/// The camera is tagged MainCamera at (0, 1, -10); the canvas is returned so the caller parents
	/// its UI to it.
	/// </summary>
	static GameObject Scene ()
	{
		GameObject cam = B.Obj ("Main Camera", null, new Vector3 (0, 1, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		GameObject canvas = B.Obj ("Canvas");
		canvas.AddComponent<Canvas> ();
		return canvas;
	}

	/// <summary>
	/// The label shows the button's own name, so the visible text and the object name are the same
	/// string.
	/// </summary>
	static Button Button (string name, Transform parent, UnityAction onClick)
	{
		GameObject g = B.Obj (name, parent);
		var b = g.AddComponent<Button> ();
		b.onClick.AddListener (onClick);
		B.Obj ("Text", g.transform).AddComponent<Text> ().text = name;
		return b;
	}

	static void Pointer (GameObject g, UnityAction enter, UnityAction exit)
	{
		var t = g.AddComponent<EventTrigger> ();
		// Each iteration builds its own entry and lambda, so enter and exit call their own
		// actions; the event data is ignored.
		foreach (var p in new[] { Tuple.Create (EventTriggerType.PointerEnter, enter), Tuple.Create (EventTriggerType.PointerExit, exit) }) {
			var e = new EventTrigger.Entry { eventID = p.Item1 };
			e.callback.AddListener (d => p.Item2 ());
			t.triggers.Add (e);
		}
	}

	static Animation Clips (GameObject g, float length, params string[] names)
	{
		var a = g.AddComponent<Animation> ();
		foreach (string n in names)
			a.AddClip (new AnimationClip { name = n, length = length }, n);
		// The first name becomes the default clip, so at least one name is required or names [0]
		// throws.
		a.clip = a.GetClip (names [0]);
		return a;
	}

	static Material Mat (string name) { return new Material (Shader.Find ("Standard")) { name = name }; }

	public static void BuildMenu ()
	{
		GameObject main = B.Obj ("MainMenu", Scene ().transform);
		var mm = B.Add<MenuManager> (B.Obj ("MenuManager"), "mainMenu", main);
		Button ("Play", main.transform, mm.Menu_OnClickPlay);
		Button ("Exit", main.transform, mm.Menu_OnClickExit);
	}

	public static void BuildLoadout ()
	{
		GameObject canvas = Scene ();
		var cb = canvas.AddComponent<CanvasBehaviour> ();
		// Children by index: 0 Play, 1 Back, 2 tooltip.
		Button play = Button ("Play", canvas.transform, cb.OnClickPlay);
		// Play starts non-interactable, so clicking it does nothing until interactable is set
		// again.
		play.interactable = false;
		Pointer (play.gameObject, cb.OnHoverPlay, cb.OnStopHoverPlay);
		Button ("Back", canvas.transform, cb.OnClickBack);
		Clips (B.Obj ("PlayTooltip", canvas.transform), 0.3f, "PlayTooltip_Open", "PlayTooltip_Close");
		cb.icon = B.Obj ("LoadingIcon", canvas.transform);
		cb.icon.SetActive (false);
		for (int i = 0; i < 4; i++)
			cb.loadingTex.Add (new Texture2D (2, 2) { name = "Loading" + i });

		string[] sides = { "Weapon", "Accessory" };
		for (int s = 0; s < 2; s++) {
			string[] names = weapons [s];
			// s * 4 - 2 puts side 0 at x = -2 and side 1 at x = 2; its list sits below at y = -1.
			GameObject preview = B.Obj (sides [s], null, new Vector3 (s * 4 - 2, 1, 0));
			preview.AddComponent<MeshFilter> ();
			preview.AddComponent<MeshRenderer> ().materials = Enumerable.Range (0, 5).Select (i => Mat ("Blank")).ToArray ();
			Clips (preview, 0.5f, sides [s] + "Preview_open");
			var mu = B.Add<ModelUpdater> (preview, "type", (ListedItem.WeaponType)s,
				         "meshList", names.Select (n => new Mesh { name = n }).ToArray (),
				         "matList", names.Select (Mat).ToArray (), "matWireframe", Mat ("Wireframe"));
			preview.AddComponent<DragRotateSmooth> ();
			B.Add<RotateOverTime> (preview, "Y", true);

			GameObject list = B.Obj (sides [s] + "List", null, new Vector3 (s * 4 - 2, -1, 0));
			var wlm = B.Add<WeaponListManager> (list, "normalColor", new Color (0.5f, 0.5f, 0.5f),
				          "indirectHoveredColor", new Color (0.75f, 0.75f, 0.75f), "hoveredColor", Color.white,
				          "selectedColor", new Color (1f, 0.6f, 0f), "mu", mu);
			B.Set (cb, s == 0 ? "weaponManager" : "accessoryManager", wlm);
			for (int i = 0; i < names.Length; i++) {
				// The lambdas capture id, not i, so each item reports its own index rather than
				// the loop's final value.
				int id = i;
				// Items stack 0.5 apart downward: item 3 sits at y = -1.5 inside the list.
				GameObject item = B.Obj (names [i], list.transform, new Vector3 (0, -0.5f * i, 0));
				var li = B.Add<ListedItem> (item, "manager", cb, "type", (ListedItem.WeaponType)s, "value", names [i], "preview", mu);
				Material m = Mat (names [i]);
				item.AddComponent<MeshRenderer> ().sharedMaterial = m;
				var label = B.Obj ("Label", item.transform).AddComponent<TextMesh> ();
				label.text = names [i];
				// Materials and labels are appended in item order, so index id addresses both
				// lists for the highlight calls.
				B.Get<List<Material>> (wlm, "mats").Add (m);
				B.Get<List<TextMesh>> (wlm, "texts").Add (label);
				item.AddComponent<Button> ().onClick.AddListener (() => li.OnClick (id));
				// Entering an item notifies its ListedItem and highlights through the manager with
				// the same id; leaving only unhighlights.
				Pointer (item, () => {
					li.OnHover (id);
					wlm.HilightAll (id);
				}, () => wlm.UnHilightAll (id));
			}
		}
	}
}
