// Stand-in for ProD: Address, a cell position on a map.
namespace ProD
{
    public class Address
    {
        public int x;
        public int y;

        public Address(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
