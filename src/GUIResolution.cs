using UnityEngine;

/// <summary>
/// The device's screen settings. pixelSize scales per-frame screen motions, such as the menu
/// camera spring, so they look alike on every resolution.
/// </summary>
public class GUIResolution : MonoBehaviour
{
    [System.Serializable]
    public class Device
    {
        public float pixelSize = 1f;
    }

    public static GUIResolution instance;

    public Device device = new Device();

    void Awake()
    {
        instance = this;
    }

    public Device GetDevice()
    {
        return device;
    }
}
