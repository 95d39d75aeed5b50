/*
 * Loads prefabs and materials from Unity Resources by putting a folder prefix before the given
 * name; for example, GetWeaponPrefab("Bow") loads "Weapon/Bow". The as cast yields null when
 * nothing is found or the asset has another type, so callers must check the result.
 */
using UnityEngine;

namespace TorvaVia
{
    public class ResourceSystemManager : MonoBehaviour
    {
        private static string MATPathPrefixStr = "Materials/";
        private static string CaharcterPathPrefixStr = "Character/";
        private static string WeaponPathPrefixStr = "Weapon/";

        public GameObject GetCharacterPrefab(string theName)
        {
            return Resources.Load(CaharcterPathPrefixStr + theName) as GameObject;
        }

        public GameObject GetWeaponPrefab(string theName)
        {
            return Resources.Load(WeaponPathPrefixStr + theName) as GameObject;
        }

        public Material GetMaterial(string theName)
        {
            return Resources.Load(MATPathPrefixStr + theName) as Material;
        }
    }
}
