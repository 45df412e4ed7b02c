// Stand-in for NGUI's TweenScale: tweens the widget's local scale (see UITweener).
using UnityEngine;

public class TweenScale : UITweener
{
    protected override Vector3 Value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }
}
