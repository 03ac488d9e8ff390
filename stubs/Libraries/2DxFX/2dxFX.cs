// Replacement of an outside library, written for this program: two image effects of the 2DxFX
// package, as the HUD uses them. Nothing is drawn; each keeps the settings set on it.
using UnityEngine;

public class _2dxFX_EnergyBar : MonoBehaviour
{
	/// <summary>How much of the bar is filled, 0 to 1.</summary>
	[Range (0f, 1f)]
	public float BarProgress = 0.75f;
}

public class _2dxFX_DesintegrationFX : MonoBehaviour
{
	/// <summary>How much of the picture is shown: 0 fully dissolved, 1 whole.</summary>
	[Range (0f, 1f)]
	public float Desintegration = 0f;
	/// <summary>Picks the dissolve pattern.</summary>
	[Range (0f, 1f)]
	public float Seed = 0f;
}
