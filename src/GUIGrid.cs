using UnityEngine;

/// <summary>
/// The grid of shop cards (its children) inside a scroll view that scrolls by moving the grid.
/// The focused card is the one nearest to the centre of the view (the grid's parent).
/// </summary>
public class GUIGrid : MonoBehaviour
{
    /// <summary>
    /// The sibling index of the child whose world x is nearest to the parent's x (x 0 without
    /// a parent).
    /// </summary>
    public int GetFocusedElement()
    {
        float centreX = transform.parent != null ? transform.parent.position.x : 0f;
        int focused = 0;
        float nearest = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            float dist = Mathf.Abs(transform.GetChild(i).position.x - centreX);
            if (dist < nearest)
            {
                nearest = dist;
                focused = i;
            }
        }
        return focused;
    }
}
