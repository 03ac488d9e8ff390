/*
 * Drives the loadout menu canvas. Each frame it enables the play button only once both weapon
 * lists report a selection, and list items push their chosen weapon names in through
 * UpdateLoadout. Pressing play copies the chosen primary and secondary into GameManager, using
 * default names when none was recorded, then starts a one-second fade with a random loading
 * texture; back fades to scene 0 instead. The hover handlers open or close a tooltip only while
 * play is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TransitionKit = Prime31.TransitionKit.TransitionKit;

using System.Collections.Generic;
using Obtavik;

public class CanvasBehaviour : MonoBehaviour
{
	public GameObject icon;

	/// <summary>
	/// Children are found by position, so the first three children must be the play button, back
	/// button and tooltip, in that order.
	/// </summary>
	void Start ()
	{
		playBtn = transform.GetChild (0).GetComponent<Button> ();
		backBtn = transform.GetChild (1).GetComponent<Button> ();
		playTooltip = transform.GetChild (2).gameObject;
	}
	
	private string primary;
	private string secondary;
	private GameObject playTooltip;
	private Button playBtn;
	private Button backBtn;

	[SerializeField]
	private WeaponListManager weaponManager;
	[SerializeField]
	private WeaponListManager accessoryManager;

	void Update ()
	{
		// -1 is each list's value for nothing selected, so both lists must have a selection before
		// play can be pressed.
		if (weaponManager.selected > -1 && accessoryManager.selected > -1) {
			playBtn.interactable = true;
		} else if (playBtn.interactable) {
			playBtn.interactable = false;
		}
	}

	public void UpdateLoadout (ListedItem.WeaponType type, string value)
	{
		if (type == ListedItem.WeaponType.Primary) {
			primary = value;
		} else if (type == ListedItem.WeaponType.Secondary) {
			secondary = value;
		}
	}

	public void OnClickPlay ()
	{
		if (primary == null || primary == string.Empty) {
			primary = "AssaultRifle";
		}

		if (secondary == null || secondary == string.Empty) {
			secondary = "Bumper";
		}

		GameManager.primary = primary;
		GameManager.secondary = secondary;

		// Random.Range with int arguments excludes the upper bound, so the texture index is 0 to 3
		// and loadingTex needs at least four entries.
		Prime31.TransitionKit.FadeTransition fade = new Prime31.TransitionKit.FadeTransition {
			nextScene = 2,
			duration = 1f,
			tex = loadingTex [Random.Range (0, 4)],
			icon = icon
		};

		TransitionKit.instance.transitionWithDelegate (fade);
	}

	public void OnHoverPlay ()
	{
		if (!playBtn.interactable) {
			playTooltip.GetComponent<Animation> ().Play ("PlayTooltip_Open");
		}
	}

	public void OnStopHoverPlay ()
	{
		if (!playBtn.interactable && playTooltip.activeInHierarchy) {

			playTooltip.GetComponent<Animation> ().Play ("PlayTooltip_Close");
		}
	}

	public List<Texture> loadingTex = new List<Texture> ();

	public void OnClickBack ()
	{
		Prime31.TransitionKit.FadeTransition fade = new Prime31.TransitionKit.FadeTransition {
			nextScene = 0,
			duration = 1f
		};

		TransitionKit.instance.transitionWithDelegate (fade);
	}
}
