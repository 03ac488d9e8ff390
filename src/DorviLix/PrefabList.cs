/*
 * Serializable data describing level chunks. Each LevelPrefab records a size, lists of enemy and
 * prop spawn points taken from transforms, and lightmap data, and PrefabList groups them with a
 * shared tile size as a ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace DorviLix {
	[Serializable]
	public class Spawner
	{
		public GameObject prefab;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
		public MonsterData monstreData;

		/// <summary>
		/// Copies the transform's local position, rotation and scale, so later changes to the
		/// transform do not reach the spawner; monster data starts unset.
		/// </summary>
		public Spawner(GameObject p, Transform t)
		{
			prefab = p;
			position = t.localPosition;
			rotation = t.localRotation;
			scale = t.localScale;
			monstreData = null;
		}
	}

	[Serializable]
	public class LevelPrefab
	{
		public GameObject prefabInstance;

		public List<Spawner> enemySpawners;
		public List<Spawner> propsSpawners;

		[SerializeField]
		public RendererInfo[] m_RendererInfo;
		[SerializeField]
		public Texture2D[] m_Lightmaps;
		public Vector3 size = Vector3.zero;

		public LevelPrefab(Vector3 _size)
		{
			size = _size;
			enemySpawners = new List<Spawner>();
			propsSpawners = new List<Spawner>();
			prefabInstance = null;


		}

		/// <summary>
		/// The spawner lists are new lists that hold the same Spawner objects as the original. The
		/// prefab link and the renderer and lightmap arrays are not copied.
		/// </summary>
		public LevelPrefab(LevelPrefab original)
		{
			size = original.size;
			enemySpawners = new List<Spawner>(original.enemySpawners);
			propsSpawners = new List<Spawner>(original.propsSpawners);
			prefabInstance = null;
		}


		public void LinkToPrefab(GameObject prefab)
		{
			prefabInstance = prefab;
		}

	}
	[Serializable]
	public class PrefabList : ScriptableObject
	{
		public List<LevelPrefab> prefabList = null;
		public int tileSize = 1;

		public void InitList(int _tileSize)
		{
			prefabList = new List<LevelPrefab>();
			tileSize = _tileSize;
		}

	}

	public class PrefabSecuriser : MonoBehaviour
	{
		public PrefabList linkedList = null;

		void Awake()
		{
			// The component removes itself as soon as its Awake runs in play, so it and its
			// linkedList reference do not stay on the object once the game runs.
			Destroy(this);
		}
	}

}
