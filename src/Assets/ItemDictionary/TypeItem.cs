/*
 * Item categories; maxItemType, valued 3, counts the real categories.
 */
using UnityEngine;

namespace Assets.ItemDictionary
{
    public enum TypeItem
    {
        Weapon=0,
        Mod=1,
        Passif=2,

        maxItemType
    }
}
