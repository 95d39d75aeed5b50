// Stand-in for ProD: WorldMap, a grid of maps laid side by side.
namespace ProD
{
    public class WorldMap
    {
        public Map[,] maps;

        public WorldMap(int width, int height)
        {
            maps = new Map[width, height];
        }

        // The map's offset (its index times its size) plus the address on it.
        public Address GetAddressWorldPosition(Map map, Address address)
        {
            for (int i = 0; i < maps.GetLength(0); i++)
            {
                for (int j = 0; j < maps.GetLength(1); j++)
                {
                    if (maps[i, j] == map)
                    {
                        return new Address(i * map.size_X + address.x, j * map.size_Y + address.y);
                    }
                }
            }
            return null;
        }
    }
}
