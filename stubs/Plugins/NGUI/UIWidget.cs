// Stand-in for NGUI's UIWidget: the base of the drawn widgets (labels, sprites). It holds the
// widget's colour and the pixel offsets of its left and right anchors; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    // One side's anchor: `absolute` is the offset in pixels from the anchor's target.
    [Serializable]
    public struct AnchorPoint
    {
        public int absolute;
    }

    public Color color = Color.white;
    public AnchorPoint leftAnchor;
    public AnchorPoint rightAnchor;

    // The widget's centre in world space (its transform's position: a widget here has no size).
    public Vector3 worldCenter { get { return transform.position; } }
}
