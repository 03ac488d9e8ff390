/*
 * A generated level holds a grid of Room data, a start room, an end room and shop rooms.
 * InstantiateRuntimeLevel turns it into play: a RoomManager goes on each distinct room's existing
 * GameObject, and room connections are copied onto the managers. Managers are then asked, pass
 * after pass, to create corridors from two pools, after which all managers link their rooms and
 * bonus prefabs are offered to them. Nothing is instantiated until GameManager calls
 * InstantiateRuntimeLevel.
 */
using Delaunay.Geo;
using System;
using System.Collections.Generic;
using DorviLix;
using UnityEngine;

namespace Obtavik
{
    public class Level
    {

        /// <summary>
        /// Distinct rooms that have a GameObject, filled by InstantiateRuntimeLevel; null until
        /// then.
        /// </summary>
        protected List<Room> listRoom;
        /// <summary>
        /// One Room can fill several cells, so code that walks the grid has to deal with each room
        /// once.
        /// </summary>
        public Room[,] gridRoom;
        public int gridSizeX;
        public int gridSizeY;
        public Room startingRoom;
        public Room endRoom;
        public List<Room> shopRooms;
        public LevelDatas datas;
        public GameObject levelGameObject;
        /// <summary>
        /// Set up on the first InstantiateRuntimeLevel of this Level from the CorridorsPool3 and
        /// CorridorsPool4 entries, in that order.
        /// </summary>
        PoolContainer[] corridorPools;
        /// <summary>
        /// Static, so it counts runtime instantiations across all Level objects; it is separate
        /// from GameManager.levelIndex.
        /// </summary>
        static int levelIndex = 0;

        /// <summary>
        /// Only stores the generated data; no GameObject is touched here.
        /// </summary>
        public Level(LevelDatas _datas, Room[,] _grid, int _gX, int _gY, Room _startingRoom, Room _endRoom, List<Room> _shops)
        {
            datas = _datas;
            gridRoom = _grid;
            gridSizeX = _gX;
            gridSizeY = _gY;
            startingRoom = _startingRoom;
            endRoom = _endRoom;
            shopRooms = _shops;
        }


        public void ChooseDoorInRoom(Room r, int direction)
        {
        }

        /// <summary>
        /// Steps run in order: managers on rooms, copied connections, corridors until none are
        /// added, LinkRooms on every manager, then bonus placement. LinkRooms comes after all
        /// corridors exist.
        /// </summary>
        public void InstantiateRuntimeLevel()
        {
            levelGameObject = GameObject.Find("LevelContainer");
            listRoom = InstantiateRoomsObjects(gridRoom);

            List<RoomManager> rooms = new List<RoomManager>();

            foreach (Room r in listRoom)
            {
                if (r.linkedRM != null)
                    rooms.Add(r.linkedRM);
            }

            //1er étape : on instancie tous les corridors nécessaires pour chaque salle (instanciation des connexions)
            if (corridorPools == null)
            {
                LevelContainer lc = GameManager.gm.lc;
                corridorPools = new PoolContainer[2];
                corridorPools[0] = lc.pools["CorridorsPool3"];
                corridorPools[1] = lc.pools["CorridorsPool4"];
            }
            //fait pour éviter d'avoir des rooms map = connection
            foreach (Room r in listRoom)
            {
                foreach (Room r2 in r.connectedRooms)
                {
                    if (r2.linkedRM != null && !r.linkedRM.connectedRooms.Contains(r2.linkedRM))
                        r.linkedRM.connectedRooms.Add(r2.linkedRM);
                }
            }

            // The list is walked from the end, and each new corridor is appended past index i, so
            // a pass does not reach it and the next pass visits it. Passes repeat until one adds
            // nothing or ten have run. If five rooms yield three corridors, the second pass visits
            // all eight managers.
            int counter = 0;
            bool stop = false;
            do
            {

                stop = true;
                for (int i = rooms.Count - 1; i >= 0; i--)
                {
                    var r = rooms[i];
                    RoomManager corridor = r.InstantiateCorridors(corridorPools, GameManager.gm.lc.transform);
                    if (corridor != null)
                    {
                        stop = false;
                        rooms.Add(corridor);
                    }
                }
                counter++;
            }
            while (stop == false && counter < 10);

            //assuré qu'il n'y a plus d'instanciation nécessaire
            foreach (RoomManager r in rooms)
            {
                r.LinkRooms();
            }

            // The pool's list is copied, so changes made through the copy stay off the pool. The
            // Count check runs before each room, so once the copy is empty the remaining rooms are
            // not passed it.
            List<LevelPrefab> bonusPrefab = new List<LevelPrefab>(GameManager.gm.lc.pools["BonusPool"].levelPrefabs);
            foreach (RoomManager r in rooms)
            {
                if (bonusPrefab.Count > 0)
                    r.InstantiateLockedAndSpecial(bonusPrefab, GameManager.gm.lc.transform);
            }

            levelIndex++;

        }

        #region Grid management
        private void ComputeCost(Room r, int counter, Dictionary<Room, int> map)
        {
            if (map.ContainsKey(r) && map[r] <= counter)
                return;
            map[r] = counter;
            foreach (Room rc in r.connectedRooms)
            {
                ComputeCost(rc, counter + 1, map);
            }
        }

        private static void ComputePath(Room from, Room to, Dictionary<Room, int> map, List<Room> path)
        {
            path.Add(from);
            if (from == to)
                return;
            foreach (Room rc in from.connectedRooms)
            {
                if (map[rc] < map[from])
                {
                    ComputePath(rc, to, map, path);
                }
            }
        }
        #endregion
        #region Corridor Scores

        private Room GetCaseFrom(int x, int y, int dir)
        {
            if (x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY)
            {
                switch (dir)
                {
                    case LevelDirection.NORTH:
                        return ((y - 1) >= 0) ? gridRoom[y - 1, x] : null;

                    case LevelDirection.SOUTH:
                        return ((y + 1) < gridSizeY) ? gridRoom[y + 1, x] : null;

                    case LevelDirection.WEST:
                        return ((x - 1) >= 0) ? gridRoom[y, x - 1] : null;

                    case LevelDirection.EAST:
                        return ((x + 1) < gridSizeX) ? gridRoom[y, x + 1] : null;
                }
            }
            return null;
        }

        public Room GetStartingRoom()
        {
            return startingRoom;
        }

        private Room[] GetOccupied(int x, int y)
        {
            Room[] occupied = new Room[4];
            for (int i = 0; i <= 3; i++)
            {
                occupied[i] = GetCaseFrom(x, y, i);
            }
            return occupied;
        }

        private CORRIDOR_SHAPE? GetShape(Room[] occupied)
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (occupied[i] != null)
                    count++;
            }
            switch (count)
            {
                case 1:
                    return CORRIDOR_SHAPE.SIMPLE;

                case 2:
                    return ((occupied[2] != null) && (occupied[0] != null)) ||
                        (occupied[3] != null) && (occupied[1] != null) ? CORRIDOR_SHAPE.SIMPLE : CORRIDOR_SHAPE.ANGLE;

                case 3:
                    return CORRIDOR_SHAPE.TSHAPE;

                case 4:
                    return CORRIDOR_SHAPE.CARREFOUR;

                case 0:
                default:
                    return null;
            }
        }

        private int GetRotation(CORRIDOR_SHAPE shape, Room[] occupied)
        {
            switch (shape)
            {
                case CORRIDOR_SHAPE.SIMPLE:
                    return (occupied[3] != null) || (occupied[1] != null) ? 90 : 0;

                case CORRIDOR_SHAPE.ANGLE:
                    if (occupied[3] != null)
                        return (occupied[0] != null) ? 0 : -90;
                    return (occupied[0] != null) ? 90 : 180;

                case CORRIDOR_SHAPE.TSHAPE:
                    if (occupied[1] == null)
                        return 0;
                    if (occupied[2] == null)
                        return 90;
                    if (occupied[0] == null)
                        return -90;
                    return 180;
                case CORRIDOR_SHAPE.CARREFOUR:
                    return 0;
            }
            return 0;
        }
        #endregion

        #region Room management V2

        /// <summary>
        /// Inits the manager with the room's type and prefab, then links it back to the room;
        /// returns false and links nothing when rm is null.
        /// </summary>
        private bool LinkRoomToRM(Room r, RoomManager rm)
        {
            if (rm != null)
            {
                rm.Init(r.type, r.levelPrefab);
                r.linkedRM = rm;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rooms already have their GameObjects, which are reused here, not instantiated. The
        /// listRoom.Contains check gives a room spanning several cells a single RoomManager. Null
        /// cells and rooms without a GameObject are left out, so they get no manager. The
        /// StaticLights child under Lights is destroyed before the manager is added.
        /// </summary>
        private List<Room> InstantiateRoomsObjects(Room[,] grid)
        {
            List<GameObject> gos = new List<GameObject>();
            List<Room> listRoom = new List<Room>();
            List<RoomManager> listRMGo = new List<RoomManager>();

            //Instance des gameObjects de la level
            Room currentRoom;
            int x = grid.GetLength(0);
            int y = grid.GetLength(1);

            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    currentRoom = grid[i, j];
                    GameObject roomGo = null;
                    if (currentRoom != null && !listRoom.Contains(currentRoom) && currentRoom.go != null)
                    {
                        roomGo = currentRoom.go;
                        Transform lights = roomGo.transform.Find("Lights");

                        //Destroy static lights
                        if (lights != null)
                        {
                            Transform staticL = lights.Find("StaticLights");
                            if (staticL != null)
                            {
                                UnityEngine.Object.Destroy(staticL.gameObject);
                            }
                        }
                        RoomManager rm = roomGo.AddComponent<RoomManager>();
                        LinkRoomToRM(currentRoom, rm);
                        listRMGo.Add(rm);
                        listRoom.Add(currentRoom);
                    }//check if not already instantiated, if not instantiate it
                    if (roomGo != null)
                        gos.Add(roomGo);
                }
            }
            return listRoom;
        }
    }
    #endregion
}
