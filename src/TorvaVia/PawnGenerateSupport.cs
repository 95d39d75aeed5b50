using UnityEngine;

namespace TorvaVia
{
    /// <summary>
    /// The resource names a team unit's look was drawn from, so the same unit can be saved and
    /// rebuilt.
    /// </summary>
    public class PawnGenerateSupport : MonoBehaviour
    {
        public string CharacterViewPrefab;
        public string CharacterViewMAT;
        public string WeaponViewPrefab;
        public string WeaponViewMAT;
    }
}
