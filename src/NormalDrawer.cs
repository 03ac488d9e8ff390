using UnityEngine;

/// <summary>
/// Show normals on the mesh.
/// MonoBehaviour must have MeshFilter component excepted.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class NormalDrawer : MonoBehaviour
{
	[SerializeField] 
	private bool showFaceNormals = true;
	[SerializeField]
	private bool showVertexNormals = true;

	/// <summary>
	/// Read-only accessors expose the serialized toggles that choose which normals to draw.
	/// </summary>
	public bool ShowFaceNormals { get { return showFaceNormals; } }
	public bool ShowVertexNormals { get { return showVertexNormals; } }
}
