// Stand-in for NGUI: TweenScale, a plain component whose play calls do nothing.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public void PlayForward()
    {
    }

    public void PlayReverse()
    {
    }
}
