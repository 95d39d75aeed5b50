// Stand-in for NGUI: UIGrid, laying its children out in one column.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    /// <summary>
    /// Puts child i at local (0, -i * cellHeight, 0), in child order.
    /// </summary>
    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
        }
    }
}
