/*
 * Shows screen-edge arrows toward the current room's doors once that room is cleared. A
 * room-change notification runs OnRoomChange, which caches each door's world position and adds or
 * removes child Image icons so there is one per door. It also sets each icon's alpha and each
 * door's compass renderer material from the target room's type and cleared state. Update then
 * projects each cached position to the screen and places the matching icon. Icons, positions and
 * doors are paired by index, so child order must follow the door list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Obtavik;

public class Compass : MonoBehaviour
{

    RoomManager currentRoom;

    Vector3[] positions;

    public Sprite texArrow;
    public Sprite texTarget;
    public Sprite texTargetDone;
    public Sprite texShop;
    public Sprite texEnd;

    Image[] child;

    [SerializeField]
    Material matShop;
    [SerializeField]
    Material matEnd;
    [SerializeField]
    Material matTargetDone;
    [SerializeField]
    Material matTarget;

    /// <summary>
    /// The empty array keeps positions non-null before the first room change arrives.
    /// </summary>
    void Awake()
    {
        NotificationCenter.Instance.AddObserver(this, "OnRoomChange");
        positions = new Vector3[0];
    }

    void Start()
    {

    }

    /// <summary>
    /// Every door index used below must exist in both positions and the door list, so positions is
    /// rebuilt before any icon is touched.
    /// </summary>
    void OnRoomChange(RoomManager rm)
    {
        currentRoom = rm;

        positions = new Vector3[currentRoom.portes.Count];

        for (int i = 0; i < currentRoom.portes.Count; i++)
        {
            positions[i] = currentRoom.portes[i].transform.position;
        }

        Image[] existingIcons = GetComponentsInChildren<Image>();
        List<Image> toDelete = new List<Image>();

        if (existingIcons.Length < currentRoom.portes.Count)
        {
            for (int i = 0; i < currentRoom.portes.Count - existingIcons.Length; i++)
            {
                GameObject go = new GameObject("icon", typeof(Image));
                go.transform.SetParent(this.transform);
            }
        }
        else
        {
            // Surplus icons are taken from the first children, so the icons that remain are the
            // later ones.
            for (int i = 0; i < existingIcons.Length - currentRoom.portes.Count; i++)
            {
                toDelete.Add(transform.GetChild(i).GetComponent<Image>());
                Destroy(toDelete[i].gameObject);
            }
        }

        List<Image> itms = new List<Image>();
        GetComponentsInChildren(itms);

        // Destroy only takes effect after the current frame, so the icons just destroyed are still
        // returned above and must be dropped from the list by hand.
        foreach (Image itm in toDelete)
        {
            if (itms.Contains(itm))
            {
                itms.Remove(itm);
            }
        }

        child = itms.ToArray();

        for (int i = 0; i < child.Length; i++)
        {
            Color tmpColor = Color.white;
            // Doors leading to rooms that are already cleared get a faint icon at 0.3 alpha, and
            // all others are fully opaque.
            tmpColor.a = (currentRoom.portes[i].target.parent.cleared) ? .3f : 1.0f;
            child[i].color = tmpColor;


            switch (currentRoom.portes[i].target.parent.roomType)
            {
                case DorviLix.RoomType.SHOP_ROOM:
                    currentRoom.portes[i].compassRenderer.material = matShop;
                    break;

                case DorviLix.RoomType.END_ROOM:
                    currentRoom.portes[i].compassRenderer.material = matEnd;
                    break;

                // Special rooms get no door material, and their icon is made fully transparent.
                case DorviLix.RoomType.SPECIAL_ROOM:
                    child[i].color = new Color(0, 0, 0, 0);
                    break;
                default:
                    if (currentRoom.portes[i].target.parent.cleared)
                    {
                        currentRoom.portes[i].compassRenderer.material = matTargetDone;
                    }
                    else
                    {
                        currentRoom.portes[i].compassRenderer.material = matTarget;
                    }
                    break;
            }

        }
    }

    void Update()
    {
        // Icons are only placed after the first room change, because child is only set there.
        if (currentRoom != null)
        {
            for (int i = 0; i < child.Length; i++)
            {

                if (currentRoom.cleared)
                {
                    child[i].enabled = true;
                    Vector3 pos = Camera.main.WorldToScreenPoint(positions[i]);

                    Vector2 newPos;

                    // A door inside the viewport and in front of the camera needs no arrow, so its
                    // icon is made transparent.
                    if (pos.x >= 0 && pos.x <= Camera.main.pixelWidth && pos.y >= 0 && pos.y <= Camera.main.pixelHeight && pos.z >= 0)
                    {
                        newPos = new Vector2(pos.x, pos.y);
                        child[i].color = new Color(0, 0, 0, 0);
                    }
                    else
                    {
                        // The midpoint reduces to half the width, so at 1920 px a door at x=1500
                        // sits on the right edge at x=1820. When the point is behind the camera (z
                        // < 0), the side is swapped.
                        if (pos.z >= 0) newPos = new Vector2((pos.x > ((100 + Camera.main.pixelWidth - 100) / 2f)) ? Camera.main.pixelWidth - 100 : 100, Camera.main.pixelHeight / 2f);
                        else newPos = new Vector2((pos.x <= ((100 + Camera.main.pixelWidth - 100) / 2f)) ? Camera.main.pixelWidth - 100 : 100, Camera.main.pixelHeight / 2f);

                        // Arrows on the left edge are mirrored horizontally so they point outward.
                        if (newPos.x == 100)
                        {
                            child[i].transform.localScale = new Vector3(-1, 1, 1);
                        }
                        else
                        {
                            child[i].transform.localScale = Vector3.one;
                        }
                        child[i].color = Color.white;
                        // Each icon is raised 25 px per index, for example 50 px for index 2, so
                        // arrows on the same edge don't overlap.
                        newPos += Vector2.up * (25) * i;
                        child[i].sprite = texArrow;
                    }

                    child[i].SetNativeSize();
                    child[i].transform.position = newPos;
                }
                else
                {
                    // Icons stay hidden while the current room is not cleared.
                    child[i].enabled = false;
                }
            }
        }
    }

    public void OnGUI()
    {
    }

}
