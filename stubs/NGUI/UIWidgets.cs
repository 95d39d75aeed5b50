// Stand-in for NGUI: the button, label, sprite, panel and follow-target components, holding what the scripts set.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text;
    public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}
