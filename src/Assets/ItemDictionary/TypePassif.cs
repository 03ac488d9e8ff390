/*
 * Passive stat-boost kinds; maxType, valued 4, counts the real kinds.
 */
using UnityEngine;

namespace Assets.ItemDictionary
{
    public enum TypePassif
    {
        Up_fireRate = 0,
        Up_RealondingRate = 1,
        Up_DmgGive = 2,
        Up_speedRate = 3,

        maxType
    }
}
