/*
 * Plain data for one room of a generated level: its rectangle, prefab, GameObject, type and
 * connections to other rooms. Level gives it a RoomManager through linkedRM, and position, size
 * and center read straight from bounds.
 */
using DorviLix;
using UnityEngine;
using System.Collections.Generic;

namespace Obtavik
{
    public class Room
    {
        /// <summary>
        /// The grid rectangle; the position, size and center properties all come from it.
        /// </summary>
        public Rect bounds;
        public LevelPrefab levelPrefab;
        public GameObject go;
        public PoolContainer pool;
        /// <summary>
        /// Level copies these onto the linked managers, skipping rooms that have no manager.
        /// </summary>
        public List<Room> connectedRooms;
        /// <summary>
        /// Null until Level links a RoomManager; rooms without a GameObject keep it null.
        /// </summary>
        public RoomManager linkedRM;
        public RoomType type;

        //Room V2
        public Room(Rect rect, LevelPrefab _prefab = null, GameObject _go = null, RoomType _type = RoomType.ENEMY_ROOM)
        {
            // The type defaults to ENEMY_ROOM, and connectedRooms always starts as an empty list,
            // so callers can add to it without a null check.
            bounds = rect;
            go = _go;
            levelPrefab = _prefab;
            connectedRooms = new List<Room>();
            linkedRM = null;
            type = _type;
        }

        public Vector2 position
        {
            get
            {
                return bounds.position;
            }
        }

        public Vector2 size
        {
            get
            {
                return bounds.size;
            }
        }
        
        public Vector2 center
        {
            get
            {
                return bounds.center;
            }
        }

        public void GetWallTile(int from, int x, int y)
        {
            Transform wallContainerParent = linkedRM.wallsContainer.transform;
            Transform parent = null;

            Vector2 start = new Vector2((int)(bounds.min.x / 8f), (int)(bounds.min.y / 8f));
            Vector2 rectPos = new Vector2(x-start.x, y-start.y);
            Vector2 rectSize = size / 8;

            int index = 0;
            switch (from)
            {
                case LevelDirection.SOUTH:
                    parent = wallContainerParent.Find("WallContainerSouth");
                    index = (int)rectPos.x;
                    break;
                case LevelDirection.WEST:
                    parent = wallContainerParent.Find("WallContainerWest");
                    index = (int)rectPos.y;
                    break;
                case LevelDirection.NORTH:
                    parent = wallContainerParent.Find("WallContainerNorth");
                    index = (int)(rectSize.x - rectPos.x) - 1;
                    break;
                case LevelDirection.EAST:
                    parent = wallContainerParent.Find("WallContainerEast");
                    index = (int)(rectSize.y - rectPos.y) - 1;
                    break;
            }

            if (parent == null || index < 0 || index > parent.transform.childCount-1)
                return;
            Transform tile = parent.transform.GetChild(index);
        }

        public void PopulateTiles(GameObject botTile, GameObject midTile, GameObject topTile)
        {
        }

        public void InstantiateRealDoors(GameObject doorTile)
        {
        }
    }
}
