// Replacement of an outside library, written for this program: the decal package's Decal
// component, as DecalInfo uses it: it holds the material the decal is drawn with.
using UnityEngine;

public class Decal : MonoBehaviour
{
	public Material m_Material;
}
