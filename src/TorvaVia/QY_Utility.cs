using UnityEngine;

namespace TorvaVia
{
    public static class QY_Utility
    {
        /// <summary>
        /// Puts theGO and every object below it on the named layer.
        /// </summary>
        public static void SetLayerRecursively(GameObject theGO, string theLayerName)
        {
            theGO.layer = LayerMask.NameToLayer(theLayerName);

            for (int i = 0; i < theGO.transform.childCount; i++)
            {
                SetLayerRecursively(theGO.transform.GetChild(i).gameObject, theLayerName);
            }
        }
    }
}
