// Stand-in for NGUI's UITweener: the base of the tweens, which move a widget's value from `from` to
// `to` over `duration` seconds (of real time, as a paused game's menus still move) while the
// behaviour is enabled, then disable themselves.
// A tween whose ends are left equal holds the widget's value where it was placed.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public float tweenFactor;      // 0 at `from`, 1 at `to`
    public int direction = 1;      // 1 forward, -1 backwards

    bool endsChecked;

    protected abstract Vector3 Value { get; set; }

    void Awake()
    {
        CheckEnds();
    }

    void Update()
    {
        tweenFactor = duration > 0f ? Mathf.Clamp01(tweenFactor + direction * Time.unscaledDeltaTime / duration) : (direction > 0 ? 1f : 0f);
        Sample();
        if ((direction > 0 && tweenFactor >= 1f) || (direction < 0 && tweenFactor <= 0f))
        {
            enabled = false;
        }
    }

    public void ResetToBeginning()
    {
        CheckEnds();
        tweenFactor = direction > 0 ? 0f : 1f;
        Sample();
    }

    public void PlayForward()
    {
        CheckEnds();
        direction = 1;
        enabled = true;
    }

    void Sample()
    {
        Value = Vector3.Lerp(from, to, tweenFactor);
    }

    void CheckEnds()
    {
        if (endsChecked) return;
        endsChecked = true;
        if (from == to)
        {
            from = to = Value;
        }
    }
}
