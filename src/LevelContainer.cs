/*
 * Holds the level's PoolContainers by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelContainer : MonoBehaviour 
{
    public Dictionary<string, PoolContainer> pools;

    public void AddContainer(string name, PoolContainer pc)
    {
        if(pools == null)
        {
            pools = new Dictionary<string, PoolContainer>();
        }
        // Assigning through the indexer means a repeated name replaces the earlier container
        // instead of throwing.
        pools[name] = pc;
    }

    public void Awake()
    {
        // Keeps the containers added earlier through AddContainer.
        if(pools == null)
        {
            pools = new Dictionary<string, PoolContainer>();
        }
        // Each of the seven fixed keys comes from a direct child with the same name.
        // Transform.Find returns null for a missing child, so GetComponent would then throw. These
        // keys overwrite any same-named entries added through AddContainer.
        pools["StartPool"] = transform.Find("StartPool").GetComponent<PoolContainer>();
        pools["EndPool"] = transform.Find("EndPool").GetComponent<PoolContainer>();
        pools["ShopPool"] = transform.Find("ShopPool").GetComponent<PoolContainer>();
        pools["BonusPool"] = transform.Find("BonusPool").GetComponent<PoolContainer>();
        pools["CorridorsPool3"] = transform.Find("CorridorsPool3").GetComponent<PoolContainer>();
        pools["CorridorsPool4"] = transform.Find("CorridorsPool4").GetComponent<PoolContainer>();
        pools["MainPool"] = transform.Find("MainPool").GetComponent<PoolContainer>();
    }

}
