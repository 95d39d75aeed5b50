// Stand-in for ProD: PathfindingAlgorithm, A* over a map's walkable cells.
using System.Collections.Generic;

namespace ProD
{
    public class PathfindingAlgorithm
    {
        public List<string> walkableCellTypes = new List<string>();

        private Map map;

        public PathfindingAlgorithm(Map map)
        {
            this.map = map;
        }

        // The stack holds the cells after start, the next one on top and the target at the bottom;
        // it is empty when there is no way (or nowhere) to go.
        public Stack<Cell> GetFastestPath(Cell start, Cell target)
        {
            Stack<Cell> path = new Stack<Cell>();
            if (null == start || null == target || start == target || !walkableCellTypes.Contains(target.type))
            {
                return path;
            }

            // The open list holds search nodes (copies of the map's cells), so a node's cost never
            // changes once pushed and the map's cells keep no search state between calls. A cell
            // reached again more cheaply is pushed again; the stale node is skipped when it comes out.
            Heap<Cell> open = new Heap<Cell>();
            int openCount = 0;
            Dictionary<Cell, int> bestG = new Dictionary<Cell, int>();
            HashSet<Cell> closed = new HashSet<Cell>();

            open.Push(MakeNode(start, 0, null, target));
            openCount++;
            bestG[start] = 0;

            while (openCount > 0)
            {
                Cell node = open.Pop();
                openCount--;
                Cell cell = map.GetCell(node.x, node.y);
                if (!closed.Add(cell))
                {
                    continue;
                }

                if (cell == target)
                {
                    for (Cell step = node; null != step.parent; step = step.parent)
                    {
                        path.Push(map.GetCell(step.x, step.y));
                    }
                    return path;
                }

                foreach (Cell next in new Cell[] { map.GetCell(node.x + 1, node.y), map.GetCell(node.x - 1, node.y), map.GetCell(node.x, node.y + 1), map.GetCell(node.x, node.y - 1) })
                {
                    if (null == next || closed.Contains(next) || !walkableCellTypes.Contains(next.type))
                    {
                        continue;
                    }

                    int g = node.g + 1;
                    int oldG;
                    if (bestG.TryGetValue(next, out oldG) && oldG <= g)
                    {
                        continue;
                    }
                    bestG[next] = g;
                    open.Push(MakeNode(next, g, node, target));
                    openCount++;
                }
            }

            return path;
        }

        private static Cell MakeNode(Cell cell, int g, Cell parent, Cell target)
        {
            Cell node = new Cell(cell.x, cell.y, cell.type);
            node.g = g;
            node.h = System.Math.Abs(target.x - cell.x) + System.Math.Abs(target.y - cell.y);
            node.parent = parent;
            return node;
        }
    }
}
