// Stand-in for ProD: Map, a grid of cells and the rooms on it.
using System.Collections.Generic;

namespace ProD
{
    public class Map
    {
        public int size_X;
        public int size_Y;
        public Cell[,] cellsOnMap;
        public List<Room> Rooms = new List<Room>();

        public Map(int size_X, int size_Y, string type)
        {
            this.size_X = size_X;
            this.size_Y = size_Y;
            cellsOnMap = new Cell[size_X, size_Y];
            for (int i = 0; i < size_X; i++)
            {
                for (int j = 0; j < size_Y; j++)
                {
                    cellsOnMap[i, j] = new Cell(i, j, type);
                }
            }
        }

        public Cell GetCell(int x, int y)
        {
            if (x < 0 || y < 0 || x >= size_X || y >= size_Y)
            {
                return null;
            }
            return cellsOnMap[x, y];
        }
    }
}
