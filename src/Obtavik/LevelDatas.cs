/*
 * Holds the inspector settings for level generation: room and shop counts, surplus rooms with size
 * ranges, popping radii and corridor ratios.
 */
using UnityEngine;
using DorviLix;

namespace Obtavik
{
	/// <summary>
	/// Generation settings. pool and safePool are private, serialized so they are set in the
	/// inspector.
	/// </summary>
	[System.Serializable]
	public class LevelDatas 
	{

		#region Inspector

		#region PoolList

		[SerializeField][Tooltip("Pool list to instantiate.")]
		PrefabList pool;
		[SerializeField][Tooltip("DON'T.")]
		SafeMegaList safePool;

		#endregion

		[Tooltip( "Wanted game rooms." )]
		public int nbRooms = 50;
		[Tooltip("Wanted shop rooms.")]
		public int nbShops = 10;

		[Tooltip("How many surplus rooms.")]
		public int simulus = 50;

		[Tooltip("Range x size surplus rooms." )]
		public Vector2 simulusWidth = new Vector2(1, 16);
		[Tooltip("Range y size surplus rooms.")]
		public Vector2 simulusHeight = new Vector2(1, 16);


		[Tooltip("Width popping radius.")]
		public int widthRadius = 20;
		[Tooltip("Height popping radius.")]
		public int heightRadius = 20;

		[Tooltip("Additional corridors ratio.")]
		public float percentageReDelaunizay = 0.15f;
		[Tooltip("How internal corridors should be.")]
		public float ratioInnerCorridors = 0.5f;

		/// <summary>
		/// Hidden from the inspector, so it keeps its default of true unless code changes it.
		/// </summary>
		[HideInInspector]
		public bool MILESTONE_MODE = true;

		#endregion

	}
}
