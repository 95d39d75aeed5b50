// Stand-in for ProD: Address, a cell position on a map, equal by value.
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

        public override bool Equals(object obj)
        {
            Address other = obj as Address;
            return null != (object)other && x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            return x * 31 + y;
        }

        public static bool operator ==(Address a, Address b)
        {
            if (null == (object)a)
            {
                return null == (object)b;
            }
            return a.Equals(b);
        }

        public static bool operator !=(Address a, Address b)
        {
            return !(a == b);
        }
    }
}
