/*
 * Mod element kinds; maxType, valued 2, counts the real kinds.
 */
using UnityEngine;

namespace Assets.ItemDictionary
{
    public enum TypeMod
    {
        Feu = 0,
        Glace = 1,

        maxType
    }
}
