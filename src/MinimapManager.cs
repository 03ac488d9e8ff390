/*
 * Drives the minimap camera. In mini mode it follows the player onto a small render texture; in
 * full mode it frames the whole level onto a larger one. It also builds translucent planes for
 * each room the player enters. Init must run before the first Update, because it fetches the
 * camera and subscribes to OnRoomChange notifications. Each room change marks the room just left
 * as visited by showing its icon, then adds or refreshes the entered room's planes, which are
 * stored in visitedRooms keyed by room.
 */
using System.Collections.Generic;
using UnityEngine;
using Obtavik;

public class MinimapManager : MonoBehaviour
{
    [SerializeField]
    RenderTexture miniRT;
    [SerializeField]
    RenderTexture fullRT;

    Camera cam = null;
    Transform player;
    Level level;

    [SerializeField]
    Transform iconContainer = null;
    [SerializeField]
    GameObject iconPrefab = null;

    [SerializeField]
    GameObject planePrefab = null;

    public bool isMini = true;

    Dictionary<RoomManager, GameObject> visitedRooms = new Dictionary<RoomManager, GameObject>();
    RoomManager currentRoom = null;

    public List<Texture> texList = new List<Texture>();

    public static void Init()
    {
     // Needs a scene object named Minimap Camera that carries this component.
     GameObject.Find("Minimap Camera").GetComponent<MinimapManager>().Initialize();
    }

    // Use this for initialization
    void Initialize()
    {
        cam = GetComponent<Camera>();
        cam.targetTexture = miniRT;
        cam.orthographicSize = 50f;
        NotificationCenter.Instance.AddObserver(this, "OnRoomChange");
    }

    // Update is called once per frame
    void Update()
    {
        // The player and level are looked up lazily from the game manager, so they may appear
        // after this component starts.
        if (player == null)
            player = GameManager.gm.GetPlayer().transform;
        if (level == null)
            level = GameManager.gm.GetLevel();
        // Tab switches between the minimap and the full map.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            isMini = !isMini;
            // The data sent is true when the full map is now showing.
            NotificationCenter.Instance.PostNotification(this, "OnMinimapSwitch", !isMini);
        }

        if (isMini)
        {
            transform.position = new Vector3(player.position.x, 100, player.position.z);
            cam.targetTexture = miniRT;
            cam.orthographicSize = 50f;
        }
        else
        {
            // The full map centres on the grid, counting each cell as 8 units, with the grid
            // running into negative Z. With gridSizeX 10 and gridSizeY 6 the camera sits at (40,
            // 100, -24) with orthographic size 64, half the sum of both sides.
            transform.position = new Vector3((level.gridSizeX * 8f) / 2, 100, -(level.gridSizeY * 8f) / 2);
            cam.targetTexture = fullRT;
            cam.orthographicSize = (level.gridSizeX + level.gridSizeY) * 8f / 2;

        }

    }

    public void RoomToMinimap(RoomManager newCurrentRoom)
    {
        // On a revisit only the icon, which is the plane's first child, is hidden again while the
        // player stands in the room; corridors have no icon.
        if (visitedRooms.ContainsKey(newCurrentRoom))
        {
            if (!(newCurrentRoom is CorridorManager))
                visitedRooms[newCurrentRoom].transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            GameObject g = null;
            Vector3 pos = newCurrentRoom.transform.position;
            Vector3 size = newCurrentRoom.roomBounds.size;
            Color32 cCol;
            
            if (newCurrentRoom is CorridorManager)
            {
                // Corridors get one 8 by 8 plane per child tile, 10 units above it. Only the last
                // plane is stored, and a corridor with no children stores null.
                foreach (Transform child in newCurrentRoom.transform)
                {
                    g = Instantiate(planePrefab, iconContainer);
                    g.name = "Corridor Plane";
                    g.transform.position = (child.position + new Vector3(0, 10, 0));
                    g.transform.localScale = new Vector3(8, 0.1f, 8);

                    cCol = new Color32(0, 0, 255, 128);
                    g.GetComponent<Renderer>().material.color = cCol;
                }
            }
            else
            {
                g = Instantiate(planePrefab, iconContainer);
                g.name = "Room Plane";
                // The room plane sits 10 units above the top of the room bounds and spans their
                // width and depth.
                g.transform.position = new Vector3(pos.x, pos.y + size.y + 10, pos.z);
                g.transform.localScale = new Vector3(size.x, 0.1f, size.z);

                cCol = new Color32(0, 0, 255, 128);
                g.GetComponent<Renderer>().material.color = cCol;

                var sign = Instantiate(iconPrefab);
                sign.transform.position = new Vector3(pos.x, pos.y + size.y + 11, pos.z);
                sign.transform.localScale = new Vector3(1, 1, 1);
                sign.transform.parent = g.transform;

                // Texture 0 is the default icon and texture 3 is used when isPassifLeft is set, so
                // texList then needs at least four entries.
                byte index = 0;

                if (newCurrentRoom.isPassifLeft)
                {
                    index = 3;
                }
                sign.GetComponent<Renderer>().material.SetTexture("_MainTex", texList[index]) ;
                // The icon starts hidden and is shown by OnRoomChange once the player leaves the
                // room.
                sign.SetActive(false);
                sign.transform.Rotate(new Vector3(0, 180, 0));

            }
            visitedRooms.Add(newCurrentRoom, g);
            

        }
    }

    void OnRoomChange(RoomManager newRoom)
    {
        // Leaving a non-corridor room shows its icon. The room just entered is then registered or
        // has its icon hidden, so icons mark visited rooms other than the current one.
        if (currentRoom != null && !(currentRoom is CorridorManager))
        {
            visitedRooms[currentRoom].transform.GetChild(0).gameObject.SetActive(true);
        }
        RoomToMinimap(newRoom);
        currentRoom = newRoom;
    }
     
}
