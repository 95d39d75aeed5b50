/*
 * Randomizes decoration on a path tile by changing its first four child objects. MakeNoiseBeauty
 * gives some of them a new material, a new z offset and a new turn, and MakeProps parents randomly
 * picked prop prefabs under them. Both methods walk the children as a 2×2 grid with child index
 * i*2+j, so the tile needs at least four children, and the ones the noise touches need a
 * MeshRenderer. A slot passes its roll when the 0..1 draw does not exceed the matching probability
 * field.
 */
using UnityEngine;
namespace ProD
{
    /// <summary>
    /// 路面噪点
    /// </summary>
    /// 参与动态合批;GOs Need :
    /// Loc Pos x-0.375/-0.125 z-0.125/0.375 ;
    /// Top: y > 0.438(Wall).
    public class PathNoise : MonoBehaviour
    {
        public Material[ ] NoiseMATArray;
        public GameObject[ ] PropsArray;

        // How many Noise may be seen
        int MaxNoiseCount = 4;

        public float NoiseProbability = 0.3f;
        public float PropsProbability = 0.1f;

        // MakeNoise
        public void MakeNoiseBeauty()
        {
            float minZ = -0.375f;
            float maxZ = -0.125f;

            // Integer Random.Range excludes the max, so adding 1 gives a cap of 0 to 4 inclusive.
            // A cap of 0 leaves every child untouched, and a cap of 2 stops after the first two
            // children that pass their roll.
            int TempCount = Random.Range( 0 , MaxNoiseCount + 1 );

            // Pick up to 4 children
            for ( int i = 0; i < 2; i++ )
            {
                // Used to Instan
                GameObject Noise = null;

                if ( TempCount <= 0 )
                {
                    break;
                }

                for ( int j = 0; j < 2; j++ )
                {
                    if ( TempCount <= 0 )
                    {
                        break;
                    }

                    if ( NoiseProbability < Random.Range( 0 , 1.0f ) )
                    {
                        continue;
                    }

                    Noise = transform.GetChild( i * 2 + j ).gameObject;

                    Noise.GetComponent<MeshRenderer>( ).material = NoiseMATArray[ Random.Range( 0 , NoiseMATArray.Length ) ];

                    // Only local z is redrawn, within -0.375 to -0.125; x and y keep whatever the
                    // child already had.
                    Noise.transform.localPosition = new Vector3(
                        Noise.transform.localPosition.x ,
                        Noise.transform.localPosition.y ,
                        Random.Range( minZ , maxZ )
                        );

                    // Turns the child about its local z by 0, 90, 180 or 270 degrees, because the
                    // integer draw gives 0..3.
                    Noise.transform.localRotation = Quaternion.Euler( new Vector3(
                        0 , 0 , Random.Range( 0 , 4 ) * 90
                        ) );

                    // Only children that were actually changed count here, so skipped slots do not
                    // use up the cap.
                    TempCount--;
                }

            }
        }

        /// <summary>
        /// 制造随机的物件
        /// </summary>
        public void MakeProps()
        {
            if ( PropsArray == null )
            {
                return;
            }

            for ( int i = 0; i < 2; i++ )
            {
                for ( int j = 0; j < 2; j++ )
                {
                    // Each of the four slots rolls on its own against PropsProbability with no
                    // cap, so one call may create zero to four props.
                    if ( PropsProbability < Random.Range( 0 , 1.0f ) )
                    {
                        continue;
                    }

                    // Instatiate
                    GameObject TempPropsGO = Instantiate( PropsArray[ Random.Range( 0 , PropsArray.Length ) ] ) as GameObject;

                    // Set to noiseGO child
                    TempPropsGO.transform.parent = transform.GetChild( i * 2 + j );

                    // Set Loc Pos
                    TempPropsGO.transform.localPosition = new Vector3(
                        0 ,
                        0 ,
                        Random.Range( 0.4f , 0.48f )
                        );
                }
            }
        }
    }
}
