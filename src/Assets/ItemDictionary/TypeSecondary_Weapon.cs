/*
 * Secondary weapon kinds; maxWeaponType, valued 4, counts the real kinds.
 */
using UnityEngine;

namespace Assets.ItemDictionary
{
    public enum TypeSecondary_Weapon
    {
        Bumper = 0,
        FlameThrower = 1,
        GrenadeLauncher = 2,
        RocketLauncher = 3,

        maxWeaponType
    }
}
