using UnityEngine;

[System.Serializable]
public enum TypeEffect
{
    None=0,
    Burning=1,
    Fonzen=2,
    Electrify=3,

    /// <summary>
    /// Count of effect types, equal to 4.
    /// </summary>
    maxType //Position 4
}
