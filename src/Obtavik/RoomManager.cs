/*
 * Runs one room of a level. Init builds the room's bounds, a trigger collider, an enemy manager
 * and its door lists from named child objects; the room is then wired to its neighbours through
 * connectedRooms and doors. InstantiateCorridors inserts a corridor when the room has more
 * connections than doors, LinkRooms then pairs free doors, and ActiveRoom(true) drops doors left
 * without a target. During play, OnTriggerEnter reports the player and TriggerRoom starts the
 * enemies and locks the doors. Update calls ClearRoom once the enemy manager reports the room
 * cleared, and relocks the doors if it later reports otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using DorviLix;
using System.Linq;

namespace Obtavik
{
  public class RoomManager : MonoBehaviour
  {
    public Vector3 size = Vector3.zero;
    public GameObject enemyContainer;
    public MonsterRoomManager enemyManager;
    public GameObject propsContainer;

    [HideInInspector]
    public List<RoomManager> connectedRooms;
    /// <summary>
    /// Rooms already joined by a door pair, recorded on both sides so each link is made once.
    /// </summary>
    [HideInInspector]
    public List<RoomManager> alreadyConnected;
    public int corridorsCount = 1;
    public GameObject wallsContainer;
    public GameObject lightsContainer;
    /// <summary>
    /// Ordinary doors used for locking and linking; special doors are kept apart until
    /// InstantiateLockedAndSpecial moves them in.
    /// </summary>
    public List<Door> portes;
    public List<Door> specialPortes;
    protected List<GameObject> containers;
    public Bounds roomBounds;
    public RoomType roomType;
    public bool isCurrent;
    public TpLevel tpLevel;
    public bool cleared;

    public bool isPassifLeft { get; private set; }


    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Unlocks every door in portes, shows the end room's teleporter if it has one, and marks the
    /// room cleared. Feedback and score events fire only when the enemy manager counted monsters.
    /// The speed bonus is the truncated 100 × enemyRoomTimer, so 2.345 gives 234.
    /// </summary>
    public virtual void ClearRoom()
    {
      //open doors
      foreach (Door door in portes)
      {
        door.locked = false;
      }

      if (enemyManager.TrueMonsterCount > 0)
      {
        GameManager.gm.PlayFeedback("RoomClear");
        NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "Room Cleared !", "+ " + ((int)(100 * ScoreManager.enemyRoomTimer)).ToString() + " speed pts" });
        NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.ROOM_CLEANED);
        GameManager.gm.SwitchBGM(false);
        //if not already removed
        containers.Remove(enemyContainer);
      }
      if (tpLevel != null)
      {
        tpLevel.gameObject.SetActive(true);
      }

      cleared = true;
    }

    public virtual void Update()
    {
      if (isCurrent)
      {
        // A room without an enemy manager counts as cleared.
        if (enemyManager == null || enemyManager.isRoomCleared())
        {
          if (!cleared)
          {
            ClearRoom();
          }
        }
        // The room was cleared but enemies are present again, so the flag drops and the doors
        // lock; ClearRoom will run again later.
        if (cleared && !enemyManager.isRoomCleared())
        {
          cleared = false;
          LockRoom();
        }
      }
    }

    protected virtual void InstantiateLP(LevelPrefab lp)
    {
      portes = new List<Door>();
      specialPortes = new List<Door>();

      containers = new List<GameObject>();

      // Centered on the local origin and raised by half the height, so the box sits on y = 0.
      roomBounds = new Bounds(Vector3.zero + Vector3.up * lp.size.y / 2, lp.size);

      BoxCollider bx = this.gameObject.AddComponent<BoxCollider>();
      bx.isTrigger = true;
      bx.center = roomBounds.center;
      // Shrunk by 2 on each axis, one unit per side: a size of (24, 6, 16) gives (22, 4, 14).
      bx.size = roomBounds.size - Vector3.one * 2;

      // Requires children named EnemiesSpawners, PropsSpawners and Walls; Lights is optional.
      enemyContainer = transform.Find("EnemiesSpawners").gameObject;
      enemyManager = enemyContainer.AddComponent<MonsterRoomManager>();
      
      containers.Add(enemyContainer);
      enemyManager.Init(this);

      propsContainer = transform.Find("PropsSpawners").gameObject;
      foreach (Transform child in propsContainer.transform)
      {
        Door d = child.GetComponent<Door>();

        // Doors with isInGame set are ignored; the rest are linked to this room and sorted by
        // isSpecial.
        if (d != null && !d.isInGame)
        {
          d.Link(this, 0);
          if (!d.isSpecial)
          {
            portes.Add(d);
          }
          else
          {
            specialPortes.Add(d);
          }
        }
      }
      wallsContainer = transform.Find("Walls").gameObject;
      if (transform.Find("Lights") != null)
      {
        lightsContainer = transform.Find("Lights").gameObject;
        containers.Add(lightsContainer);
      }


      containers.Add(wallsContainer);

      // The room starts hidden; with active false, no doors are pruned.
      ActiveRoom(false);
    }

    public void Init(RoomType rType, LevelPrefab lp)
    {
      roomType = rType;
      connectedRooms = new List<RoomManager>();
      alreadyConnected = new List<RoomManager>();

      InstantiateLP(lp);

      // The end room's first TpLevel under PropsSpawners stays hidden until ClearRoom shows it.
      if (roomType == RoomType.END_ROOM)
      {
        List<TpLevel> tpLevels = new List<TpLevel>();

        UnityUtil.GetComponentsInChildren<TpLevel>(tpLevels, propsContainer.transform);

        tpLevel = tpLevels[0];
        tpLevel.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// When connections outnumber doors, takes a corridor from corridors[0] for an excess of one,
    /// or from corridors[1] otherwise. Its prefab and object are removed from the pool so they are
    /// not reused. The last excess + 1 neighbours move over to the corridor, which joins this room
    /// in their place. Returns the corridor, or null when none is needed.
    /// </summary>
    public virtual RoomManager InstantiateCorridors(PoolContainer[] corridors, Transform container)
    {
      if (connectedRooms.Count > portes.Count)
      {
        PoolContainer corrPool = (connectedRooms.Count - portes.Count == 1) ? corridors[0] : corridors[1];

        LevelPrefab lp = (corrPool.levelPrefabs[Random.Range(0, corrPool.levelPrefabs.Count)]);
        GameObject newCorr = corrPool.GetRoomObject(lp);

        corrPool.roomsObjects.Remove(newCorr);
        corrPool.levelPrefabs.Remove(lp);

        CorridorManager cm = newCorr.AddComponent<CorridorManager>();
        cm.InstantiateLP(lp);

        List<Door> toLinkDoors = cm.portes;

        newCorr.transform.parent = container;

        foreach (Door d in toLinkDoors)
        {
          d.Link(cm, 0);
        }

        // With 5 connections and 3 doors, the excess of 2 gives j = 2, so indices 4, 3 and 2 move;
        // this room keeps 2 neighbours plus the corridor, one per door.
        int i = connectedRooms.Count - 1, j = connectedRooms.Count - 1 - (connectedRooms.Count - portes.Count);

        for (i = connectedRooms.Count - 1; i >= j; i--)
        {
          RoomManager rmAlreadyConnected = connectedRooms[i];

          // Each moved neighbour's link is switched from this room to the corridor on both ends.
          rmAlreadyConnected.connectedRooms.Remove(this);
          rmAlreadyConnected.connectedRooms.Add(cm);
          cm.connectedRooms.Add(rmAlreadyConnected);          

          connectedRooms.Remove(rmAlreadyConnected);
        }
        cm.connectedRooms.Add(this);

        connectedRooms.Add(cm);

        return cm;
      }

      return null;
    }

    /// <summary>
    /// Each neighbour gets a door pair only while both rooms still have a free door; any leftovers
    /// stay unlinked.
    /// </summary>
    public virtual void LinkRooms()
    {
      foreach (RoomManager rm in connectedRooms)
      {
        ConnectAvailableDoor(rm);
      }
    }

    /// <summary>
    /// Returns the first door in portes order that has no target, or null.
    /// </summary>
    public Door GetNonTargetedDoor()
    {
      foreach (Door d in portes)
      {
        if (d.target == null)
          return d;
      }

      return null;
    }

    /// <summary>
    /// Each special door gets a new special room from a random specialPool prefab, taken from the
    /// BonusPool. The prefab is removed from specialPool so none repeats, and the door is paired
    /// with that room's first free door. The special door joins portes even when no pair was made,
    /// so ActiveRoom(true) later drops it.
    /// </summary>
    public void InstantiateLockedAndSpecial(List<LevelPrefab> specialPool, Transform container)
    {
      foreach (Door lockedDoor in specialPortes)
      {
        int index = Random.Range(0, specialPool.Count);
        GameObject specialRoom = GameManager.gm.lc.pools["BonusPool"].GetRoomObject(specialPool[index]);
        RoomManager specialRoomManager = specialRoom.AddComponent<RoomManager>();
        specialRoomManager.Init(RoomType.SPECIAL_ROOM, specialPool[index]);

        //set position
        Door d = specialRoomManager.GetNonTargetedDoor();

        if (d != null)
        {
          lockedDoor.CheckSTP();
          d.CheckSTP();
          lockedDoor.SetTarget(d);
          d.SetTarget(lockedDoor);
          alreadyConnected.Add(specialRoomManager);
          specialRoomManager.alreadyConnected.Add(this);
        }

        specialPool.Remove(specialPool[index]);

        portes.Add(lockedDoor);
      }
    }

    /// <summary>
    /// Both doors get CheckSTP before targeting each other. The link is recorded on both rooms, so
    /// the reverse call from rm does nothing.
    /// </summary>
    protected void ConnectAvailableDoor(RoomManager rm)
    {
      //if already connected, uselesss
      if (!alreadyConnected.Contains(rm))
      {
        Door d1 = GetNonTargetedDoor();
        //test if has door connected
        if (d1 != null)
        {
          Door d2 = rm.GetNonTargetedDoor();
          if (d2 != null)
          {
            d1.CheckSTP();
            d2.CheckSTP();
            d1.SetTarget(d2);
            d2.SetTarget(d1);
            alreadyConnected.Add(rm);
            rm.alreadyConnected.Add(this);
          }
        }
      }
    }

    public void LockRoom()
    {
      foreach (Door door in portes)
      {
        door.Lock();
      }
    }

    /// <summary>
    /// The loop runs backwards because doors are removed during it; removed doors turn red and are
    /// no longer locked or unlocked.
    /// </summary>
    public virtual void ActiveRoom(bool active)
    {
      gameObject.SetActive(active);

      if (active)
      {
        for (int i = portes.Count - 1; i >= 0; i--)
        {
          Door d = portes[i];
          if (d.target == null)
          {
            d.SetDoorColor(Color.red);
            portes.Remove(d);
          }
          else
          {
            d.SetDoorColor(Color.white);
          }
        }
      }
    }

    public virtual void TriggerRoom(GameObject player)
    {
      isCurrent = true;
      if (!cleared)
      {
        if (enemyManager != null)
        {
          enemyManager.ActiveRoom(player);
          // Four per monster: 5 monsters give a timer of 20.
          ScoreManager.enemyRoomTimer = 4 * enemyManager.TrueMonsterCount;
        }

        foreach (Door d in portes)
        {
          d.Lock();
        }
      }
    }

    public virtual void OnTriggerEnter(Collider c)
    {
      if (c.gameObject.tag == "Player")
        GameManager.gm.UpdateCurrentRoom(this);
    }

    /// <summary>
    /// A line is drawn red when the target door points elsewhere, and white when the two doors
    /// point at each other.
    /// </summary>
    public void OnDrawGizmos()
    {
      foreach (Door p in portes)
      {
        if (p.target != null)
        {
          if (p.target.target != p)
          {
            Gizmos.color = Color.red;
          }
          else
          {
            Gizmos.color = Color.white;
          }
          Gizmos.DrawLine(p.transform.position, p.target.transform.position);
        }
      }
    }
  }
}
