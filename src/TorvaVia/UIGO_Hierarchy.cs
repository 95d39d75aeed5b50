using UnityEngine;

namespace TorvaVia
{
    /// <summary>
    /// Marks a panel for back navigation; Parent is the panel that Back returns to.
    /// </summary>
    public class UIGO_Hierarchy : MonoBehaviour
    {
        public UIGO_Hierarchy Parent;
    }
}
