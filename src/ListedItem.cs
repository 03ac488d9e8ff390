/*
 * One entry in a weapon list. Clicking it records its name in the loadout, shows its model and
 * marks it selected in the parent WeaponListManager; hovering previews it as a wireframe unless it
 * is the selected entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListedItem : MonoBehaviour
{
	[SerializeField]
	private CanvasBehaviour manager;

	public WeaponType type;
	public string value;
	[SerializeField]
	private ModelUpdater preview;

	public void OnClick (int id)
	{
		manager.UpdateLoadout (type, value);
		preview.UpdateModel (value, false, false);
		transform.parent.GetComponent<WeaponListManager> ().Select (id);
	}

	public void OnHover (int id)
	{
		if (id == transform.parent.GetComponent<WeaponListManager> ().selected) {
			preview.UpdateModel (value, false, false);
		} else if (preview.IsMeshAlreadySet (id)) {
			preview.UpdateModel (value, true, false);
		} else {
			preview.UpdateModel (value, true, true);
		}
	}

	public enum WeaponType
	{
		Primary,
		Secondary
	}
}
