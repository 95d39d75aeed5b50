// Stand-in for ProD: Generator_Generic_World, which builds dungeon maps from UnityEngine.Random.
using System.Collections.Generic;
using UnityEngine;

namespace ProD
{
    public static class Generator_Generic_World
    {
        public static string theme;

        private const int RoomTries = 60;
        private const int RoomSizeMin = 3;
        private const int RoomSizeMax = 6;

        // Every generator name builds the same dungeon.
        public static WorldMap Generate(string type, int worldWidth, int worldHeight, int mapWidth, int mapHeight)
        {
            WorldMap worldMap = new WorldMap(worldWidth, worldHeight);
            for (int i = 0; i < worldWidth; i++)
            {
                for (int j = 0; j < worldHeight; j++)
                {
                    worldMap.maps[i, j] = GenerateDungeon(mapWidth, mapHeight);
                }
            }
            return worldMap;
        }

        private static Map GenerateDungeon(int width, int height)
        {
            Map map = new Map(width, height, "Wall");

            // Rooms keep the map's edge and a one-cell wall between each other; a small map simply
            // gets fewer rooms, but never fewer than two.
            for (int tries = 0; tries < RoomTries || map.Rooms.Count < 2; tries++)
            {
                int w = Random.Range(RoomSizeMin, RoomSizeMax + 1);
                int h = Random.Range(RoomSizeMin, RoomSizeMax + 1);
                Room room = new Room(Random.Range(1, width - w), Random.Range(1, height - h), w, h);
                if (room.x + w < width && room.y + h < height && !map.Rooms.Exists(r => Touches(r, room)))
                {
                    map.Rooms.Add(room);
                    SetType(room.GetCellsInRoom(map), "Path");
                }
            }

            for (int i = 0; i + 1 < map.Rooms.Count; i++)
            {
                DigCorridor(map, map.Rooms[i], map.Rooms[i + 1]);
            }

            // The team spawns right of, below and below-right of the entrance, all inside the room.
            Room first = map.Rooms[0];
            map.cellsOnMap[Random.Range(first.x, first.x + first.width - 1), Random.Range(first.y + 1, first.y + first.height)].type = "Entrance";

            Room last = map.Rooms[map.Rooms.Count - 1];
            map.cellsOnMap[Random.Range(last.x, last.x + last.width), Random.Range(last.y, last.y + last.height)].type = "Exit";

            return map;
        }

        private static bool Touches(Room a, Room b)
        {
            return a.x <= b.x + b.width && b.x <= a.x + a.width && a.y <= b.y + b.height && b.y <= a.y + a.height;
        }

        // An L-shaped corridor between the rooms' centres: along x first, then along y.
        private static void DigCorridor(Map map, Room a, Room b)
        {
            int x = a.x + a.width / 2;
            int y = a.y + a.height / 2;
            int toX = b.x + b.width / 2;
            int toY = b.y + b.height / 2;

            List<Cell> cells = new List<Cell>();
            cells.Add(map.cellsOnMap[x, y]);
            while (x != toX)
            {
                x += x < toX ? 1 : -1;
                cells.Add(map.cellsOnMap[x, y]);
            }
            while (y != toY)
            {
                y += y < toY ? 1 : -1;
                cells.Add(map.cellsOnMap[x, y]);
            }
            SetType(cells, "Path");
        }

        private static void SetType(List<Cell> cells, string type)
        {
            foreach (Cell cell in cells)
            {
                cell.type = type;
            }
        }
    }
}
