// Stand-in for NGUI's TweenPosition: tweens the widget's local position (see UITweener).
using UnityEngine;

public class TweenPosition : UITweener
{
    protected override Vector3 Value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
}
