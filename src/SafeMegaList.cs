using UnityEngine;
using DorviLix;

public class SafeMegaList : ScriptableObject
{
	public PrefabList startingPrefabList = null;
	public PrefabList shopPrefabList = null;
	public PrefabList endPrefabList = null;
	public PrefabList specialPrefabList = null;
	public int tileSize = 8;

	/// <summary>
	/// Each call builds four new, empty lists with the given tile size, replacing the previous ones.
	/// </summary>
	public void InitList(int _tileSize)
	{
		tileSize = _tileSize;
		startingPrefabList = CreateInstance<PrefabList>();
		startingPrefabList.InitList(_tileSize);

		shopPrefabList = CreateInstance<PrefabList>();
		shopPrefabList.InitList(_tileSize);


		endPrefabList = CreateInstance<PrefabList>();
		endPrefabList.InitList(_tileSize);


		specialPrefabList = CreateInstance<PrefabList>();
		specialPrefabList.InitList(_tileSize);
	}
}
