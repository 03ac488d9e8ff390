/*
 * Serializable record tying a renderer index to a lightmap index and offset-scale.
 */
using UnityEngine;

namespace DorviLix
{
	[System.Serializable]
	public struct RendererInfo
	{
		public int rendererIndex;
		public int lightmapIndex;
		public Vector4 lightmapOffsetScale;
	}
}
