/*
 * Primary weapon kinds counted by maxWeaponType (5); Weapon_base reloads SemiAutoRifle only on
 * button release.
 */
using UnityEngine;

namespace Assets.ItemDictionary
{
    public enum TypePrimary_Weapon
    {
        SemiAutoRifle = 0,
        AssaultRifle = 1,
        LaserGun = 2,
        Shotgun = 3,
        Machinegun = 4,

        maxWeaponType
    }
}
