/*
 * Ties a room's monsters to that room, both those placed under this object and those under the
 * room's Lights child. Init deactivates and mutates them, ActiveRoom hands them the player and
 * starts them, and isRoomCleared reports clearance and drives the music. Most loops here only look
 * at direct children, while Init also reaches nested monsters. keepPlayer is set by ActiveRoom and
 * gates both the music switching and Update; Update keeps forcing start states while the player's
 * state machine sits in its death state.
 */
using UnityEngine;

public class MonsterRoomManager : MonoBehaviour
{
    public Obtavik.RoomManager room;
    private int indexWave;
    private Transform keepPlayer;
    private static Transform wall;
    private MonsterManager monsterManager;

    /// <summary>
    /// this timer is used when no more player exist in scene to kill
    /// roaming monsters 
    /// </summary>
    float roomTimer;

    /// <summary>
    /// monster pool
    /// </summary>
    public void Init(Obtavik.RoomManager _room)
    {
        room = _room;
        monsterManager = FindObjectOfType<MonsterManager>();

        // The monsters are collected before any is deactivated, because this call skips inactive
        // objects. It also reaches monsters nested below direct children.
        Monster[] array = gameObject.GetComponentsInChildren<Monster>();
        foreach (Monster m in array)
        {
            m.room = room;
            m.gameObject.SetActive(false);
            // Awake is invoked directly so the fields it sets are filled before MutateMonster runs
            // on the now inactive object.
            m.Awake();

            monsterManager.MutateMonster(m);
        }

        Transform lightsArray = room.transform.Find("Lights");
        if (lightsArray != null)
        {
            foreach (Transform t in lightsArray)
            {
                Monster m = t.GetComponent<Monster>();
                if (m != null)
                {
                    m.room = room;
                    m.gameObject.SetActive(false);
                    monsterManager.MutateMonster(m);
                }
            }
        }
    }

    /// <summary>
    /// Find all monster in room
    /// </summary>
    public void OnEnable()
    {
        foreach (Transform t in transform)
        {
            Monster m = t.GetComponent<Monster>();
            if (m != null)
                m.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// This is a high-water mark of the monster count, and only the getter ever raises it.
    /// </summary>
    int trueMonsterCount;

    public int TrueMonsterCount
    {
        get
        {
            // For example, five monster children give 5. After three of them die the live count is
            // 2, but the getter still returns 5.
            int count = 0;
            foreach (Transform t in transform)
            {
                Monster m = t.GetComponent<Monster>();
                if (m != null)
                   count++;
            }
            // Still a monster room once its monsters are dead, so ClearRoom sees it as one.
            return trueMonsterCount = Mathf.Max(trueMonsterCount, count);
        }
    }

    /// <summary>
    /// Deactive all Monster in room
    /// </summary>
    public void OnDisable()
    {
        foreach (Transform t in transform)
        {
            Monster m = t.GetComponent<Monster>();
            // Monsters without levelDesignData, or marked activeByEvent, stay active when the room
            // is disabled.
            if (m != null && m.levelDesignData != null && !m.levelDesignData.activeByEvent)
                m.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ative monster.
    /// if a player is pass in param all monster in this room are initialize
    /// to spot this player. 
    /// </summary>
    /// <param name="refPlayer"></param>
    public void ActiveRoom(GameObject refPlayer)
    {
        if (refPlayer != null)
            keepPlayer = refPlayer.transform;

        foreach (Transform t in transform)
        {
            // trouve les monstre
            Monster m = t.GetComponent<Monster>();
            if (m != null)
            {
                // Active reads playerTr, so the player references are set before it runs. With a
                // null refPlayer, monsters keep whatever player they already had.
                if (refPlayer != null){
                    m.playerTr = refPlayer.transform;
                    m.playerRb = refPlayer.GetComponent<Rigidbody>();
                }
                m.Active();
            }
        }
        
        roomTimer = 0f;

        Transform lightsArray = room.transform.Find("Lights");
        if (lightsArray != null)
        {
            foreach (Transform t in lightsArray)
            {
                Monster m = t.GetComponent<Monster>();
                if (m != null)
                {
                    // Monsters under Lights are awakened and given the player here, but they are
                    // not sent Active.
                    m.Awake();

                    if (refPlayer != null)
                    {
                        m.playerTr = refPlayer.transform;
                        m.playerRb = refPlayer.GetComponent<Rigidbody>();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Check if room is cleared.
    /// Handle at the same time the light in room if there is one
    /// monster appear near end of time
    /// </summary>
    /// <returns></returns>
    public bool isRoomCleared()
    {
        bool ret = false;

        Monster[] array = gameObject.GetComponentsInChildren<Monster>();

        // Any remaining child, monster or not, keeps the room uncleared.
        if (transform.childCount <= 0)
            ret = true;
        roomTimer += Time.deltaTime;

        if (transform.childCount <= 4)
        {
            // roomTimer grows by the frame time on each call. With bounds extents of (10, 5, 10),
            // magnitude 15, wanderers in a room with at most four children are reset after 7.5
            // seconds of calls, which ends their start state.
            if (roomTimer > room.roomBounds.extents.magnitude / 2f)
                foreach (Transform t in transform)
                {
                    Monster m = t.GetComponent<Monster>();
                    if (m != null && m.mouvState is StartWander)
                        m.Reset();
                }
        }

        // Children removed here are only destroyed at the end of the frame, so they still count in
        // the rest of this call.
        if (Input.GetKeyDown(KeyCode.K))
            foreach (Transform t in transform)
            {
                if (t.GetComponent<Monster>() != null)
                    t.GetComponent<Monster>().Death();
                else
                    Destroy(t.gameObject);
            }

        bool allImmobile = true;
        foreach (Transform t in transform)
        {
            Monster m = t.GetComponent<Monster>();
            // A room with no monster children leaves allImmobile true, which turns the combat
            // music off.
            if (m != null && m.mouvState as StartImmobile == null)
                allImmobile = false;
        }

        if (keepPlayer != null)
        {
            if (!keepPlayer.GetComponent<Player_Move>().IsDeath())
            {
                if (allImmobile)
                    Obtavik.GameManager.gm.SwitchBGM(false);
                else
                    Obtavik.GameManager.gm.SwitchBGM(true);
            }
            else
                Obtavik.GameManager.gm.SwitchBGM(false);
        }

        return ret;
    }

    public void Update()
    {
        if (keepPlayer == null)
            return;

        Player_Move pm = keepPlayer.GetComponent<Player_Move>();
        // Delegates compare equal when they wrap the same method on the same target, so this
        // detects the player's death state. Because it runs every frame, each monster's previous
        // state is quit and a fresh one is built every frame.
        if (pm.StateOccuped.activeState == new FSM.stateFct(pm.Death))
            foreach (Transform t in transform)
            {
                Monster m = t.GetComponent<Monster>();
                if (m != null && m.gameObject.GetComponent<Steering>() != null)
                    m.SetMouvState(new StartWander(m));
                else if (m != null)
                    m.SetMouvState(new StartImmobile(m));
            }
    }

    void givePlayerToAllMonster()
    {
    }
}
