// Stand-in for ProD: Cell, one tile of a map with its type and its A* costs.
namespace ProD
{
    public class Cell : System.IComparable<Cell>
    {
        public int x;
        public int y;
        public Address address;
        public string type;

        // A* costs: g from the start, h estimated to the target; parent is the cell we came from.
        public int g;
        public int h;
        public Cell parent;

        public int f
        {
            get { return g + h; }
        }

        public Cell(int x, int y, string type)
        {
            this.x = x;
            this.y = y;
            this.type = type;
            address = new Address(x, y);
        }

        // The cheaper cell (lower f, then lower h) compares greater, as ProD's Heap is a max-heap.
        public int CompareTo(Cell other)
        {
            if (f != other.f)
            {
                return other.f.CompareTo(f);
            }
            return other.h.CompareTo(h);
        }
    }
}
