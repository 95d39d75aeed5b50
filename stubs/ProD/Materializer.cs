// Stand-in for ProD: Materializer, which puts a tile object in the scene for every cell.
using UnityEngine;

namespace ProD
{
    public class Materializer : Singleton<Materializer>
    {
        public bool rotateTiles;

        public void MaterializeWorldMap(WorldMap worldMap)
        {
            foreach (Map map in worldMap.maps)
            {
                foreach (Cell cell in map.cellsOnMap)
                {
                    GameObject prefab = Resources.Load(Generator_Generic_World.theme + "/Cells/" + cell.type) as GameObject;
                    if (null == prefab)
                    {
                        continue;
                    }

                    Address position = worldMap.GetAddressWorldPosition(map, cell.address);
                    Quaternion rotation = rotateTiles ? Quaternion.Euler(new Vector3(0, Random.Range(0, 4) * 90, 0)) : Quaternion.identity;
                    GameObject tile = (GameObject)Instantiate(prefab,
                        new Vector3(position.x * ProDManager.Instance.tileSpacingX, 0, position.y * ProDManager.Instance.tileSpacingY),
                        rotation);

                    PathNoise pathNoise = tile.GetComponent<PathNoise>();
                    if (null != pathNoise)
                    {
                        pathNoise.MakeNoiseBeauty();
                        pathNoise.MakeProps();
                    }

                    WallNoise wallNoise = tile.GetComponent<WallNoise>();
                    if (null != wallNoise)
                    {
                        wallNoise.MakeNoiseBeauty(Generator_Generic_World.theme);
                        wallNoise.MakeProps();
                    }
                }
            }
        }
    }
}
