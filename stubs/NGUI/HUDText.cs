// Stand-in for HUD Text (NGUI add-on): HUDRoot and HUDText, recording each floating text instead of drawing it.
using System.Collections.Generic;
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake()
    {
        go = gameObject;
    }
}

public class HUDText : MonoBehaviour
{
    /// <summary>
    /// Every text added by any HUDText, in order, for the runner to show.
    /// </summary>
    public static List<(string text, Color color)> Shown = new List<(string text, Color color)>();

    public void Add(object obj, Color c, float stayDuration)
    {
        Shown.Add((obj.ToString(), c));
    }
}
