/*
 * Colors one list of weapon entries, tinting each entry's material emission and its text together
 * by index, so mats and texts must line up and have the same length. Select moves the selected
 * tint from the old entry to the new one. HilightAll dims every entry except the hovered and
 * selected ones. UnHilightAll resets the colors and restores the preview for the current
 * selection, or closes the preview when nothing is selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponListManager : MonoBehaviour
{
	[SerializeField]
	private Color normalColor;
	[SerializeField]
	private Color
		indirectHoveredColor;
	[SerializeField]
	private Color
		hoveredColor;
	[SerializeField]
	private Color
		selectedColor;
	

	[SerializeField]
	private ModelUpdater mu;

	public int selected = -1;
	[SerializeField]
	private List<Material> mats = new List<Material> ();

	[SerializeField]
	private List<TextMesh> texts = new List<TextMesh> ();

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < mats.Count; i++) {
			mats [i].SetColor ("_EmissionColor", normalColor);
		}

		for (int i = 0; i < texts.Count; i++) {
			texts [i].color = normalColor;
		}
	}
	
	public void Select (int id)
	{
		if (selected != -1) {
			mats [selected].SetColor ("_EmissionColor", indirectHoveredColor);
			texts [selected].color = indirectHoveredColor;
		}
		mats [id].SetColor ("_EmissionColor", selectedColor);
		texts [id].color = selectedColor;
		selected = id;
	}

	public void HilightAll (int id)
	{
		for (int i = 0; i < mats.Count; i++) {
			mats [i].SetColor ("_EmissionColor", indirectHoveredColor);
			texts [i].color = indirectHoveredColor;

			// The selected check runs second, so a hovered entry that is also selected keeps the
			// selected color.
			if (i == id) {
				mats [i].SetColor ("_EmissionColor", hoveredColor);
				texts [i].color = hoveredColor;
			}
			if (i == selected) {
				mats [i].SetColor ("_EmissionColor", selectedColor);
				texts [i].color = selectedColor;
			}
		}

	}

	public void UnHilightAll (int id)
	{
		if (selected == -1) {
			mu.ClearModel ();
		} else if (id == selected) {
			// The open animation replays only when leaving an entry other than the selected one,
			// because the preview was then showing a different model.
			mu.UpdateModel (selected, false, false);
		} else {
			mu.UpdateModel (selected, false, true);

		}
		for (int i = 0; i < mats.Count; i++) {
			mats [i].SetColor ("_EmissionColor", normalColor);
			texts [i].color = normalColor;
			if (selected != -1) {
				mats [selected].SetColor ("_EmissionColor", selectedColor);
				texts [selected].color = selectedColor;
			}
		}
	}
}
