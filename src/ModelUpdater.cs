/*
 * Shows a weapon preview on this object's mesh filter and renderer, choosing a mesh and material
 * either by index or by weapon name. Both UpdateModel overloads can replay the open animation from
 * the start, then swap the mesh and fill the first five material slots with either the wireframe
 * material or the entry's own material. The name overload maps names to indices separately for
 * primary and secondary previews and also sets the secondary preview's scale. ClearModel plays the
 * same animation backwards from its end. Start must run before these calls, since it caches the
 * filter and renderer.
 */
using UnityEngine;

public class ModelUpdater : MonoBehaviour
{
	private MeshFilter mf;
	private MeshRenderer mr;
	[SerializeField]
	private ListedItem.WeaponType type;
	[SerializeField]
	private Mesh[] meshList;
	[SerializeField]
	private Material[] matList;
	[SerializeField]
	private Material matWireframe;

	// Use this for initialization
	void Start ()
	{
		mf = GetComponent<MeshFilter> ();
		mr = GetComponent<MeshRenderer> ();
	}

	/// <summary>
	/// Returns whether the preview currently shows the mesh stored at id; id must be a valid index
	/// into meshList.
	/// </summary>
	public bool IsMeshAlreadySet (int id)
	{
		return mf.mesh == meshList [id];
	}

	public void UpdateModel (int id, bool isWireframe = false, bool shouldAnimate = true)
	{
		if (shouldAnimate) {
			Animation anim = GetComponent<Animation> ();
			// The clip name is built from the object's name, so this GameObject must have a
			// matching "<name>Preview_open" clip; speed 1 and time 0 restart it forward from the
			// beginning.
			anim [gameObject.name + "Preview_open"].speed = 1;
			anim [gameObject.name + "Preview_open"].time = 0;
			anim.Play ();
		}
		mf.mesh = meshList [id];
		// The shared materials are read, as the slots below are replaced rather than edited;
		// changes only apply once the array is assigned back.
		Material[] temp = mr.sharedMaterials;

		// The renderer must have at least five material slots; any slots past the fifth are left
		// as they were.
		for (int i = 0; i < 5; i++) {
			if (isWireframe) {
				temp [i] = matWireframe;
			} else {
				temp [i] = matList [id];
			}
		}

		// The changed slots take effect only when the whole array is assigned back to the
		// renderer.
		mr.materials = temp;
	}

	public void UpdateModel (string value, bool isWireframe = false, bool shouldAnimate = true)
	{
		if (shouldAnimate) {
			Animation anim = GetComponent<Animation> ();
			anim [gameObject.name + "Preview_open"].speed = 1;
			anim [gameObject.name + "Preview_open"].time = 0;
			anim.Play ();
		}
		Material[] temp = mr.sharedMaterials;

		if (type == ListedItem.WeaponType.Primary) {
			{
				// A name not listed here changes neither mesh nor materials, and meshList and
				// matList must be ordered to match these cases.
				switch (value) {
				case "SemiAutoRifle":
					mf.mesh = meshList [0];
					for (int i = 0; i < 5; i++) {
						if (isWireframe) {
							temp [i] = matWireframe;
						} else {
							temp [i] = matList [0];
						}
					}
					mr.materials = temp;
					break;
				case "AssaultRifle":
					mf.mesh = meshList [1];
					for (int i = 0; i < 5; i++) {
						if (isWireframe) {
							temp [i] = matWireframe;
						} else {
							temp [i] = matList [1];
						}
					}
					mr.materials = temp;
					break;
				case "LaserGun":
					mf.mesh = meshList [2];
					for (int i = 0; i < 5; i++) {
						if (isWireframe) {
							temp [i] = matWireframe;
						} else {
							temp [i] = matList [2];
						}
					}
					mr.materials = temp;
					break;
				case "Shotgun":
					mf.mesh = meshList [3];
					for (int i = 0; i < 5; i++) {
						if (isWireframe) {
							temp [i] = matWireframe;
						} else {
							temp [i] = matList [3];
						}
					}
					mr.materials = temp;
					break;
				case "Machinegun":
					mf.mesh = meshList [4];
					for (int i = 0; i < 5; i++) {
						if (isWireframe) {
							temp [i] = matWireframe;
						} else {
							temp [i] = matList [4];
						}
					}
					mr.materials = temp;
					break;

				}
			}
		}

		
		else if (type == ListedItem.WeaponType.Secondary) {
			// Every secondary preview, even for an unlisted name, is reset to scale 2 first, so
			// switching away from the rocket launcher shrinks the model back from 4.
			transform.localScale = new Vector3 (2, 2, 2);
			switch (value) {
			case "Bumper":
				mf.mesh = meshList [0];
				for (int i = 0; i < 5; i++) {
					if (isWireframe) {
						temp [i] = matWireframe;
					} else {
						temp [i] = matList [0];
					}
				}
				mr.materials = temp;
				break;
			case "FlameThrower":
				mf.mesh = meshList [1];
				for (int i = 0; i < 5; i++) {
					if (isWireframe) {
						temp [i] = matWireframe;
					} else {
						temp [i] = matList [1];
					}
				}
				mr.materials = temp;
				break;
			case "GrenadeLauncher":
				mf.mesh = meshList [2];
				for (int i = 0; i < 5; i++) {
					if (isWireframe) {
						temp [i] = matWireframe;
					} else {
						temp [i] = matList [2];
					}
				}
				mr.materials = temp;
				break;
			case "RocketLauncher":
				mf.mesh = meshList [3];
				for (int i = 0; i < 5; i++) {
					if (isWireframe) {
						temp [i] = matWireframe;
					} else {
						temp [i] = matList [3];
					}
				}
				mr.materials = temp;
				transform.localScale = new Vector3 (4, 4, 4);
				break;

			}
		}
		
	}

	public void ClearModel ()
	{
		Animation anim = GetComponent<Animation> ();
		// A negative speed starting from the clip's end plays the open animation in reverse, which
		// closes the preview.
		anim [gameObject.name + "Preview_open"].speed = -1;
		anim [gameObject.name + "Preview_open"].time = anim [gameObject.name + "Preview_open"].length;
		anim.Play ();
	}
}
