/*
 * Room kinds: start, shop, enemy, end and special rooms.
 */
using UnityEngine;

namespace DorviLix
{
    public enum RoomType
    {
        START_ROOM,
        SHOP_ROOM,
        ENEMY_ROOM,
        END_ROOM,
        SPECIAL_ROOM
    }
}
