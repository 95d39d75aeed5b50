/*
 * Adds random decoration on top of and along a wall tile. MakeNoiseBeauty loads a top-noise prefab
 * and one of four top materials from Resources under the theme folder it is given, then
 * instantiates copies in up to four fixed slots along x. MakeProps instantiates prefabs from
 * PropsArray directly under this object. A slot is kept when the 0..1 draw does not exceed its
 * probability field.
 */
using UnityEngine;

namespace ProD
{
    /// <summary>
    /// 墙杂波
    /// </summary>
    /// 参与动态合批;GOs Need :
    /// Loc Pos x-0.375/-0.125 z-0.125/0.375 ;
    /// Top: y > 0.438(Wall).
    public class WallNoise : MonoBehaviour
    {
        public GameObject[ ] PropsArray;

        float minY = 0.438f;
        float maxY = 0.55f;

        // Resource
        string NoiseGOPathStr = "/Cells/Wall/NoiseTopGO";
        string NoiseMATPathStr = "/Cells/Wall/MAT_Top_";

        // How many Noise may be seen
        int MaxNoiseCount = 4;

        public float NoiseProbability = 0.3f;
        public float PropsProbability = 0.1f;

        // Make NoiseBeauty
        public void MakeNoiseBeauty( string theTheme )
        {
            // Paths are the theme plus a fixed suffix, so the theme string must name a Resources
            // folder that holds Cells/Wall/NoiseTopGO and the MAT_Top_ materials.
            GameObject NoiseGO = ( GameObject )Resources.Load( theTheme + NoiseGOPathStr );

            GameObject tNoiseGO = null;

            // The material index is drawn once per call from 0..3 (the integer max is excluded),
            // so every noise copy made in one call shares the same material.
            Material tNoiseMAT = ( Material )Resources.Load( theTheme + NoiseMATPathStr + Random.Range( 0 , 4 ) );

            for ( int i = 0; i < MaxNoiseCount; i++ )
            {
                if ( NoiseProbability < Random.Range( 0 , 1.0f ) )
                {
                    continue;
                }

                // Each kept slot i sits at x = -0.375 + i*0.25, which gives -0.375, -0.125, 0.125
                // and 0.375 for i = 0..3, always at local z 0.125.
                tNoiseGO = ( GameObject )Instantiate( NoiseGO );
                tNoiseGO.transform.parent = transform;
                // Local rotation is zeroed after parenting, so the copy lines up with this wall
                // object.
                tNoiseGO.transform.localEulerAngles = Vector3.zero;

                // y runs from 0.438 to 0.55, which puts the noise at or above the wall top of 0.438.
                tNoiseGO.transform.localPosition = new Vector3(
                    -0.375f + i * 0.25f ,
                    Random.Range( minY , maxY ) ,
                    0.125f
                    );

                tNoiseGO.GetComponent<MeshRenderer>( ).material = tNoiseMAT;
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
                    // Four independent rolls against PropsProbability give zero to four props per
                    // call. The loop indices only count attempts and play no part in placement.
                    if ( PropsProbability < Random.Range( 0 , 1.0f ) )
                    {
                        continue;
                    }

                    // Instatiate
                    GameObject TempPropsGO = Instantiate( PropsArray[ Random.Range( 0 , PropsArray.Length ) ] ) as GameObject;

                    // Set to noiseGO child
                    TempPropsGO.transform.parent = transform;

                    // Set Loc Pos & Rotation
                    TempPropsGO.transform.localEulerAngles = new Vector3( 0 , 90 , 0 );
                    // Props sit at local z -0.027 with a height drawn from 0 to 0.167, turned 90
                    // degrees about y by the line above.
                    TempPropsGO.transform.localPosition = new Vector3(
                        Random.Range( 0.419f , -0.419f ) ,
                        Random.Range( 0f , 0.167f ) ,
                        -0.027f
                        );
                }
            }
        }
    }
}
