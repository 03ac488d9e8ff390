/*
 * Pairs room GameObjects with their LevelPrefabs in two parallel lists that share each index.
 * Lookups find the item in one list and return the item at the same index in the other.
 */
using UnityEngine;
using System.Collections.Generic;
using DorviLix;

public class PoolContainer : MonoBehaviour 
{
    public List<GameObject> roomsObjects;
    public List<LevelPrefab> levelPrefabs;

    public void Init(int nbRooms)
    {
        // Creates fresh lists and drops any earlier pairs; nbRooms only sets the starting
        // capacity.
        roomsObjects = new List<GameObject>(nbRooms);
        levelPrefabs = new List<LevelPrefab>(nbRooms);
    }

    /// <summary>
    /// Adding to both lists together keeps the indexes matched.
    /// </summary>
    public void AddPair(GameObject go, LevelPrefab lp)
    {
        roomsObjects.Add(go);
        levelPrefabs.Add(lp);
    }

    public GameObject GetRoomObject(LevelPrefab lp)
    {
        // IndexOf returns the first match, so with duplicates the earliest pair wins. An item not
        // present returns null.
        if (levelPrefabs.Contains(lp))
        {
            return roomsObjects[levelPrefabs.IndexOf(lp)];
        }

        return null;
    }

    public LevelPrefab GetLevelPrefab(GameObject go)
    {
        if (roomsObjects.Contains(go))
        {
            return levelPrefabs[roomsObjects.IndexOf(go)];
        }

        return null;
    }

    void Update()
    {

    }

}
