// Replacement of an outside library, written for this program: the post-processing stack's
// GraphicsUtils, only Destroy as MaterialFactory uses it.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		/// <summary>Destroys an object made at run time (a material, a texture) at once.</summary>
		public static void Destroy (Object obj)
		{
			if (obj != null)
				Object.DestroyImmediate (obj);
		}
	}
}
