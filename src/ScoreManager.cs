/*
 * Keeps the player's score and shows it on a child Text. Start subscribes to ScoreEvent
 * notifications, and each SCORE_EVENT value maps to a configured point amount. OnScoreChange adds
 * that amount either with a pulse animation or scaled by the level. The static enemyRoomTimer
 * counts down here each frame and sets the room-clear bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using Obtavik;

public class ScoreManager : MonoBehaviour
{
    [HideInInspector]
    public float score = 0;
    Text text = null;
    static public float enemyRoomTimer = 0;

    [SerializeField]
    int startPoints = 0;
    [SerializeField]
    int timeElapsedPoints = 0;
    [SerializeField]
    int playerHitPoints = 0;
    [SerializeField]
    int killEnemyPoints = 0;
    [SerializeField]
    int cleanRoomPoints = 0;
    [SerializeField]
    int getPassifPoints = 0;
    [SerializeField]
    int nextLevelPoints = 0;
    [SerializeField]
    int killStreakPoints = 0;
    [SerializeField]
    int multiKillPoints = 0;

    void Start()
    {
       
        text = GetComponentInChildren<Text>();
        NotificationCenter.Instance.AddObserver(this, "ScoreEvent");
        score = startPoints;
    }

    /// <summary>
    /// Reached through NotificationCenter's SendMessage, with the posted data as the event value;
    /// unlisted values change nothing.
    /// </summary>
    void ScoreEvent(SCORE_EVENT s)
    {
        switch (s)
        {
            case SCORE_EVENT.PLAYER_HIT:
                OnScoreChange(playerHitPoints,true);
                break;
            case SCORE_EVENT.ENEMY_KILL:
                OnScoreChange(killEnemyPoints,true);
                break;
            case SCORE_EVENT.ROOM_CLEANED:
                // The room-clear bonus is 100 points per remaining second, truncated, and it
                // overwrites the configured cleanRoomPoints; 3.5 seconds left gives 350.
                cleanRoomPoints = (int)(100*enemyRoomTimer);
                OnScoreChange(cleanRoomPoints,true);
                break;
            case SCORE_EVENT.GET_PASSIF:
                OnScoreChange(getPassifPoints,true);
                break;
            case SCORE_EVENT.NEXT_LEVEL:
                OnScoreChange(nextLevelPoints,false);
                break;
            case SCORE_EVENT.MULTI_KILL:
                OnScoreChange(multiKillPoints,true);
                break;
            case SCORE_EVENT.KILL_STREAK:
                OnScoreChange(killStreakPoints,true);
                break;
            default:
                break;
        }
    }

    void OnScoreChange(int v, bool verbose)
    {
        // Animated path: the points are added at once, while the text pulses larger and green for
        // gains, or smaller and red for zero or losses.
        if (verbose)
        {
            score += v;
            new AniUtil(text.transform, "localScale", Vector3.one, Vector3.one*(v>0 ? 1.15f : 0.85f) , 0.25f, ANIM_MODE.PING_PONG, Obtavik.Ease.EASE_TYPE.CIRC_OUT);
            new AniUtil(text, "color", Color.white, v > 0 ? Color.green : Color.red, 0.25f, ANIM_MODE.PING_PONG, Obtavik.Ease.EASE_TYPE.CIRC_OUT);
        }
        else
        {
            // Level bonuses are scaled by a quarter of the level index: 1000 points at level 3 add
            // 750.
            score += v*GameManager.levelIndex * 0.25f;
        }
      
    }

	// Update is called once per frame
	void Update () {
        // The display drops the fraction and groups digits with the current culture's separators.
        text.text = ((int)score).ToString("N0");

        // The timer stops at zero, so a room cleared after it runs out earns no bonus.
        if (enemyRoomTimer > 0)
        {
            enemyRoomTimer -= Time.deltaTime;
            if (enemyRoomTimer <= 0)
                enemyRoomTimer = 0;
        }


    }

    void salut()
    {

    }

}
