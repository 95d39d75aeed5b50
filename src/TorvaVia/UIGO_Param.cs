using UnityEngine;

namespace TorvaVia
{
    /// <summary>
    /// String parameters a panel stores on a button or grid item and reads back in its click
    /// handler.
    /// </summary>
    public class UIGO_Param : MonoBehaviour
    {
        public string[] ParamArray;
    }
}
