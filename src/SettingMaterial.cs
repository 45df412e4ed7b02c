using UnityEngine;

/// <summary>
/// The scene's lighting setting. At night the bikes ride with their headlights on.
/// </summary>
public class SettingMaterial : MonoBehaviour
{
    public static SettingMaterial instance;

    public bool night = false;

    void Awake()
    {
        instance = this;
    }

    public bool IsNight()
    {
        return night;
    }
}
