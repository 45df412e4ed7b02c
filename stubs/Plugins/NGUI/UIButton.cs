// Stand-in for NGUI's UIButton: a pressable button. While a button's callback runs, UIButton.current
// is the button being pressed (the host sets it before calling the callback, as NGUI does).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    // The sprite the button shows when idle.
    public string normalSprite;

    [SerializeField] bool mIsEnabled = true;

    // Whether the button takes presses (a disabled behaviour takes none either).
    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }
}
