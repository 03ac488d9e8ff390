/*
 * Game events reported for scoring, from elapsed time to kill streaks and multi-kills.
 */
using UnityEngine;

public enum SCORE_EVENT
{
    TIME_ELAPSED,
    PLAYER_HIT,
    ENEMY_KILL,
    ROOM_CLEANED,
    GET_PASSIF,
    NEXT_LEVEL,

    KILL_STREAK,
    MULTI_KILL
}
