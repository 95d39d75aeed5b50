// Stand-in for ProD: Room, a rectangle of floor on a map.
using System.Collections.Generic;

namespace ProD
{
    public class Room
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public Room(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public List<Cell> GetCellsInRoom(Map map)
        {
            List<Cell> cells = new List<Cell>();
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    cells.Add(map.cellsOnMap[i, j]);
                }
            }
            return cells;
        }
    }
}
