/*
 * Builds a random level: rooms come from prefab pools and sized rectangles scattered in an
 * ellipse, are pushed apart until no two overlap, shifted so the layout starts at the origin,
 * stamped onto a grid of 8-unit tiles, and joined through a minimum spanning tree of the Delaunay
 * triangulation of their centers plus some random extra triangulation edges. GenerateLevel runs
 * these steps in that order. SeparateRectangles passes the grid size back through the static
 * tmpGridSizeX and tmpGridSizeY, so the grid must be filled before another separation runs. Links
 * are written into each Room's connectedRooms, and the edge list stays in the static
 * m_spanningTree.
 */
using System.Collections.Generic;
using UnityEngine;
using Delaunay.Geo;
using Delaunay;
using System.Linq;
using DorviLix;

namespace Obtavik
{
  public static class LevelGenerator
  {
    /// <summary>
    /// Grid size in tiles, set by the latest SeparateRectangles call and read back by GenerateLevel
    /// for its bounds checks and for the Level.
    /// </summary>
    private static int tmpGridSizeX, tmpGridSizeY;
    /// <summary>
    /// Edges between room centers from the latest DelaunayIzer call; replaced on each new level.
    /// </summary>
    public static List<LineSegment> m_spanningTree;
    public static Level GenerateLevel(LevelDatas ld)
    {
      //grid size of the tiles
      int tileSize = 8;

      List<Room> shops = new List<Room>();

      // shops is filled as a side effect with every shop room placed.
      List<Room> roomsList = CreateRectList(ld, shops);

      // CreateRectList appends the end room and then the start room after shuffling, so the last
      // two entries are always start and end, whatever the shuffle did.
      Room startRoom = roomsList.Last();
      Room endRoom = roomsList[roomsList.Count - 2];

      Room[,] grid = SeparateRectangles(roomsList, tileSize);

      // A null grid means separation gave up after its try limit; the level is generated again
      // from new random rooms.
      if (grid == null)
      {
        Debug.LogError("HEEEELP");
        return GenerateLevel(ld);
      }

      // Rooms whose prefab has no instance are dropped from the grid and the graph, though they
      // still took part in separation; rooms with no prefab at all are kept.
      List<Room> filteredRoomsList = FilterRoomsByInstance(roomsList);

      foreach (Room room in filteredRoomsList)
      {
        Rect bounds = room.bounds;
        // Each tile whose index lies in the room's span is claimed. For example, bounds from x 16
        // to 40 with tileSize 8 give x = 2, 3, 4, and 40 / 8 = 5 is excluded. Min and Max let the
        // loops work for a rect of negative size.
        for (int y = Mathf.Min((int)bounds.yMin, (int)bounds.yMax) / tileSize; y < Mathf.Max((int)bounds.yMin, (int)bounds.yMax) / tileSize; y++)
        {
          for (int x = Mathf.Min((int)bounds.xMin, (int)bounds.xMax) / tileSize; x < Mathf.Max((int)bounds.xMin, (int)bounds.xMax) / tileSize; x++)
          {
            // The grid size was truncated from maxX / tileSize, so a room reaching past the last
            // whole tile would index outside the grid; those tiles are skipped. A later room
            // overwrites an earlier one on a shared tile.
            if (y >= 0 && y < tmpGridSizeY && x >= 0 && x < tmpGridSizeX)
            {
              grid[y, x] = room;
            }
          }
        }
      }

      DelaunayIzer(filteredRoomsList, roomsList, ld);

      return new Level(ld, grid, tmpGridSizeX, tmpGridSizeY, startRoom, endRoom, shops);
    }

    /// <summary>
    /// Returns enemy rooms from the main pool, sized-range rooms with no prefab, and shops,
    /// shuffled together, then appends the end and start rooms last. Each width and height that
    /// getIsEvenOpti rejects is increased by one.
    /// </summary>
    static List<Room> CreateRectList(LevelDatas ld, List<Room> shops)
    {
      int w = ld.widthRadius;
      int h = ld.heightRadius;

      LevelContainer lc = GameManager.gm.lc;

      PoolContainer mainPool = lc.pools["MainPool"];
      PoolContainer shopPool = lc.pools["ShopPool"];
      PoolContainer startPool = lc.pools["StartPool"];
      PoolContainer endPool = lc.pools["EndPool"];

      List<LevelPrefab> levelPrefabs = new List<LevelPrefab>(mainPool.levelPrefabs);

      // Capped at the number of main prefabs. In MILESTONE_MODE each picked prefab leaves the
      // copied list, so no prefab repeats; otherwise picks may repeat.
      int nbRooms = (ld.nbRooms <= levelPrefabs.Count) ? ld.nbRooms : levelPrefabs.Count;
      int simulusCount = ld.simulus;
      int shopsCount = ld.nbShops;
      Vector2 widthSimulus = ld.simulusWidth;
      Vector2 heightSimulus = ld.simulusHeight;

      List<Room> roomList = new List<Room>();

      //Create main rooms
      for (int i = 0; i < nbRooms; i++)
      {
        int index = UnityEngine.Random.Range(0, levelPrefabs.Count);
        LevelPrefab lp;
        lp = levelPrefabs[index];
        if (ld.MILESTONE_MODE)
        {
          levelPrefabs.Remove(lp);
        }
        Vector2 size = new Vector2(lp.size.x, lp.size.z);
        Vector2 pos = MathsUtil.GetRandomPointInEllipse(w, h, 8, 0, 0);
        Rect rect = new Rect(pos, size);
        if (!MathsUtil.getIsEvenOpti((int)rect.width))
        {
          rect.width++;
        }

        if (!MathsUtil.getIsEvenOpti((int)rect.height))
        {
          rect.height++;
        }

        roomList.Add(new Room(rect, lp, mainPool.GetRoomObject(lp), RoomType.ENEMY_ROOM));
      }

      //Generate rect foreach simulus
      for (int i = 0; i < simulusCount; i++)
      {
        //get a size between range
        Vector2 size = new Vector2(UnityEngine.Random.Range((int)widthSimulus.x, (int)widthSimulus.y), UnityEngine.Random.Range((int)heightSimulus.x, (int)heightSimulus.y));

        //get a random position inside eclipse, with x and y next to a multiple of 8
        Vector2 pos = MathsUtil.GetRandomPointInEllipse(w, h, 8, 0, 0);

        // The size above comes from integer Random.Range, which excludes the upper bound: a range
        // of (4, 10) yields 4 to 9 before the odd-size increase.
        Rect rect = new Rect(pos, size);
        if (!MathsUtil.getIsEvenOpti((int)rect.width))
        {
          rect.width++;
        }

        if (!MathsUtil.getIsEvenOpti((int)rect.height))
        {
          rect.height++;
        }

        // These rooms carry no prefab and no object, and keep the ENEMY_ROOM type.
        roomList.Add(new Room(rect, null, null, RoomType.ENEMY_ROOM));
      }

      //Shops
      for(int i = 0; i < shopsCount; i++)
      {
        // Each shop picks a prefab with repeats allowed; the same index gives both its size and
        // its object.
        int index = UnityEngine.Random.Range(0, shopPool.levelPrefabs.Count);
        Vector2 size = new Vector2(shopPool.levelPrefabs[index].size.x, shopPool.levelPrefabs[index].size.z);
        //get a random position inside eclipse, with x and y next to a multiple of 8
        Vector2 pos = MathsUtil.GetRandomPointInEllipse(w / 3, h / 3, 8, w / 2, h / 2);

        // Shop positions pass w / 3, h / 3 and w / 2, h / 2 to GetRandomPointInEllipse where the
        // other rooms pass w, h and 0, 0.
        Rect rect = new Rect(pos, size);
        if (!MathsUtil.getIsEvenOpti((int)rect.width))
        {
          rect.width++;
        }

        if (!MathsUtil.getIsEvenOpti((int)rect.height))
        {
          rect.height++;
        }

        Room shopRoom = new Room(rect, shopPool.levelPrefabs[index], shopPool.GetRoomObject(shopPool.levelPrefabs[index]), RoomType.SHOP_ROOM);
        roomList.Add(shopRoom);
        shops.Add(shopRoom);
      }

      // The list is shuffled before end and start are added, so only those two keep a fixed
      // position.
      MathsUtil.Shuffle(roomList);
      int endIndex = UnityEngine.Random.Range(0, endPool.levelPrefabs.Count);
      Vector2 endSize = new Vector2(endPool.levelPrefabs[endIndex].size.x, endPool.levelPrefabs[endIndex].size.z);
      //get a random position inside eclipse, with x and y next to a multiple of 8
      Vector2 endPos = MathsUtil.GetRandomPointInEllipse(w / 2, h / 2, 8, 0, 0);
      Rect endRect = new Rect(endPos, endSize);

      if (!MathsUtil.getIsEvenOpti((int)endRect.width))
      {
        endRect.width++;
      }

      if (!MathsUtil.getIsEvenOpti((int)endRect.height))
      {
        endRect.height++;
      }

      roomList.Add(new Room(endRect, endPool.levelPrefabs[endIndex], endPool.GetRoomObject(endPool.levelPrefabs[endIndex]), RoomType.END_ROOM));

      int startIndex = UnityEngine.Random.Range(0, startPool.levelPrefabs.Count);
      Vector2 startSize = new Vector2(startPool.levelPrefabs[startIndex].size.x, startPool.levelPrefabs[startIndex].size.z);
      //get a random position inside eclipse, with x and y next to a multiple of 8
      Vector2 startPos = MathsUtil.GetRandomPointInEllipse(w / 2, h / 2, 8, 0, 0);
      Rect startRect = new Rect(startPos, startSize);

      if (!MathsUtil.getIsEvenOpti((int)startRect.width))
      {
        startRect.width++;
      }

      if (!MathsUtil.getIsEvenOpti((int)startRect.height))
      {
        startRect.height++;
      }

      roomList.Add(new Room(startRect, startPool.levelPrefabs[startIndex], startPool.GetRoomObject(startPool.levelPrefabs[startIndex]), RoomType.START_ROOM));

      return roomList;
    }

    /// <summary>
    /// Makes full passes over every pair of rooms, pushing each overlapping pair apart along one
    /// axis, until a pass finds no overlap; after 500 passes it returns null. Every room is then
    /// shifted by the most negative corner seen, so the layout starts at 0 on both axes. It returns
    /// an empty grid of maxY / tileSize rows by maxX / tileSize columns.
    /// </summary>
    static Room[,] SeparateRectangles(List<Room> roomList, int tileSize)
    {
      bool overlaps;
      int tryCount = 500;
      // The minimums start at 0, so the shift below is never negative and a layout already in
      // positive space is not moved.
      float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;

      do
      {
        overlaps = false;
        //==========================================
        //separate all the rectangles
        //==========================================
        for (int j = 0; j < roomList.Count; j++)
        {
          //test only unchecked rectangles
          for (int k = j + 1; k < roomList.Count; k++)
          {
            Rect recA = roomList[j].bounds;
            Rect recB = roomList[k].bounds;

            //test if the two rectangles overlap
            if (recA.Overlaps(recB, true))
            {
              overlaps = true;

              //if rect A and rect B overlap
              //get the amount of deplacement that must be done 
              //to separate them
              int xIntersect = MathsUtil.rangeIntersect((int)recA.x, (int)recA.xMax, (int)recB.x, (int)recB.xMax);
              int zIntersect = MathsUtil.rangeIntersect((int)recA.y, (int)recA.yMax, (int)recB.y, (int)recB.yMax);

              //if rectB needs further deplacement
              if (MathsUtil.getAbsOpti(xIntersect) < MathsUtil.getAbsOpti(zIntersect))
              {
                // recA moves by the floor of half the intersection and recB by getInvertOpti of
                // the rest: an intersection of 5 gives 2 and the inverted 3, while -5 gives
                // floor(-2.5) = -3 and the inverted -2.
                int xReduce = (int)(Mathf.Floor(xIntersect * .5f));
                int xIncrease = MathsUtil.getInvertOpti(xIntersect - xReduce);

                //10 + -10 = 0
                //10 + -12 = -2
                //10 + -11 = -1
                recA.x += xReduce;
                recB.x += xIncrease;
              }
              else
              {
                int zReduce = (int)(Mathf.Floor(zIntersect * .5f));
                int zIncrease = MathsUtil.getInvertOpti(zIntersect - zReduce);
                recA.y += zReduce;
                recB.y += zIncrease;
              }

              //get minX of the rectangles placement, could be negative
              if (recA.x < minX)
              {
                minX = recA.x;
              }
              if (recA.y < minY)
              {
                minY = recA.y;
              }
              if (recB.x < minX)
              {
                minX = recB.x;
              }
              if (recB.y < minY)
              {
                minY = recB.y;
              }

              // Rect is a struct, so the moved copies must be written back to the rooms.
              roomList[j].bounds = recA;
              roomList[k].bounds = recB;
            }
          }
        }
        // Counted once per full pass, including a pass that found no overlap.
        if (--tryCount <= 0)
        { //prevent freezing
          return null;
        }
      } while ((overlaps));

      // Rooms that never overlapped were not moved and still count for the minimum corner.
      foreach (Room room in roomList)
      {
        minX = Mathf.Min(minX, room.bounds.x);
        minY = Mathf.Min(minY, room.bounds.y);
      }

      //Reposition the complete Rog so that he rect of the top left is at 0
      for (int j = 0; j < roomList.Count; j++)
      {
        Rect recA = roomList[j].bounds;

        // Abs of a minimum that is at most 0 adds its magnitude; for example, a minX of -40 moves
        // every room 40 to the right.
        recA.position += new Vector2(Mathf.Abs(minX), Mathf.Abs(minY));

        if (recA.xMax > maxX)
        {
          maxX = recA.xMax;
        }

        if (recA.yMax > maxY)
        {
          maxY = recA.yMax;
        }

        roomList[j].bounds = recA;
      }

      // Truncated: a maxX of 100 with tileSize 8 gives 12 columns, so the strip from 96 to 100 has
      // no tile.
      tmpGridSizeX = (int)(maxX / (float)tileSize);
      tmpGridSizeY = (int)(maxY / (float)tileSize);

      return new Room[tmpGridSizeY, tmpGridSizeX];
    }

    /// <summary>
    /// Keeps rooms with no prefab, or whose prefab has an instance, in their original order.
    /// </summary>
    static List<Room> FilterRoomsByInstance(List<Room> roomsList)
    {
      List<Room> filteredList = new List<Room>();

      foreach (Room room in roomsList)
      {
        if (room.levelPrefab == null|| room.levelPrefab.prefabInstance!=null)
        {
          filteredList.Add(room);
        }
      }

      return filteredList;
    }

    /// <summary>
    /// Returns the first room whose center equals the point under Vector2 ==, or null when none
    /// does.
    /// </summary>
    static Room GetRoomByCenter(List<Room> roomsList, Vector2 center)
    {
      Room foundRoom;

      for (int i = 0; i < roomsList.Count; i++)
      {
        foundRoom = roomsList[i];

        if (foundRoom.center == center)
          return foundRoom;
      }

      return null;
    }

    /// <summary>
    /// Builds a strip one tile thick starting at p0. The strip runs vertically when both x values
    /// are equal and horizontally otherwise. Returns each room whose bounds, grown by one unit in
    /// width and height, overlap the strip. Overlaps with allowInverse accepts the negative size
    /// that arises when p1 lies left of or below p0, so segments work in either direction.
    /// </summary>
    static List<Room> GetIntersectedRooms(List<Room> roomsList, LineSegment ls, bool final, int tileSize)
    {
      List<Room> intersectedRooms = new List<Room>();
      Rect strip;

      //x
      if (ls.p0.Value.x == ls.p1.Value.x)
      {
        strip = new Rect(ls.p0.Value, new Vector2(tileSize, ls.p1.Value.y - ls.p0.Value.y));
      }
      else
      {
        strip = new Rect(ls.p0.Value, new Vector2(ls.p1.Value.x - ls.p0.Value.x, tileSize));
      }

      foreach (Room room in roomsList)
      {
        Rect grownBounds = room.bounds;
        grownBounds.size += Vector2.one;
        if (strip.Overlaps(grownBounds, true))
        {
          intersectedRooms.Add(room);
        }
      }

      return intersectedRooms;
    }

    /// <summary>
    /// Sums the rooms crossed by each leg; a room crossed by both legs counts twice.
    /// </summary>
    static int CheckLShape(List<Room> roomsList, LineSegment ls1, LineSegment ls2, Room r1, Room r2, int tileSize)
    {
      List<Room> lsR1 = GetIntersectedRooms(roomsList, ls1, false, tileSize);
      List<Room> lsR2 = GetIntersectedRooms(roomsList, ls2, false, tileSize);

      return lsR1.Count + lsR2.Count;
    }

    /// <summary>
    /// Builds the Voronoi diagram of the filtered room centers inside a 1000 by 1000 square
    /// centered on the origin and takes its minimum spanning tree. It then adds each Delaunay edge
    /// with probability percentageReDelaunizay, so 0 keeps only the tree and 1 adds every edge.
    /// Each edge then links its two end rooms both ways. An edge already in the tree can be added
    /// again, which puts the two rooms in each other's connectedRooms twice.
    /// </summary>
    static void DelaunayIzer(List<Room> roomsList, List<Room> allroomsListDebug, LevelDatas ld)
    {
      List<Vector2> points = new List<Vector2>();

      foreach (Room rm in roomsList)
      {
        points.Add(rm.center);
      }

      // create the voronoi diagram
      Voronoi v = new Voronoi(points, null, new Rect(-500f, -500f, 1000f, 1000f));

      //get the minimal spanning tree
      m_spanningTree = v.SpanningTree(KruskalType.MIN);

      List<Edge> edgesDiagram = v.Edges();

      List<LineSegment> delaunayTriangulation = v.DelaunayTriangulation();

      foreach (LineSegment edge in delaunayTriangulation)
      {
        if (Random.value < ld.percentageReDelaunizay)
        {
          m_spanningTree.Add(edge);
        }
      }

      //test map of each room connections
      Dictionary<Site, Room> mapConnections = new Dictionary<Site, Room>();

      List<Edge> delEdges = new List<Edge>();

      //iterator on "spanning tree" list
      //get room by site

      foreach (LineSegment edge in m_spanningTree)
      {
        // Endpoints were taken from room centers, so each is matched back to its room.
        Room rm1 = GetRoomByCenter(roomsList, edge.p0.Value);
        Room rm2 = GetRoomByCenter(roomsList, edge.p1.Value);

        rm1.connectedRooms.Add(rm2);
        rm2.connectedRooms.Add(rm1);
      }
    }

    /// <summary>
    /// The cast truncates toward zero: x values 3 and 4 give 3, while -3 and -4 give -3.
    /// </summary>
    static Vector2 getMidpoint(LineSegment ls)
    {
      Vector2 p0 = ls.p0.Value;
      Vector2 p1 = ls.p1.Value;
      return new Vector2((int)((p0.x + p1.x) / 2), (int)((p0.y + p1.y) / 2));
    }
  }
}
