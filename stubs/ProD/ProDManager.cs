// Stand-in for ProD: ProDManager, the seed and the tile spacing.
namespace ProD
{
    public class ProDManager : Singleton<ProDManager>
    {
        public int Seed;
        public float tileSpacingX = 1;
        public float tileSpacingY = 1;

        public void ApplySeed()
        {
            UnityEngine.Random.seed = Seed;
        }
    }
}
