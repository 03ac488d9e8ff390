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
	/// Each call builds four new, empty lists with tile size 8, replacing the previous ones.
	/// </summary>
	public void InitList(int _tileSize)
	{
		startingPrefabList = CreateInstance<PrefabList>();
		startingPrefabList.InitList(8);

		shopPrefabList = CreateInstance<PrefabList>();
		shopPrefabList.InitList(8);


		endPrefabList = CreateInstance<PrefabList>();
		endPrefabList.InitList(8);


		specialPrefabList = CreateInstance<PrefabList>();
		specialPrefabList.InitList(8);
	}
}
