// Builds the example's scene for a test: a fresh world with its own saved progress, script errors
// thrown, and the first frame run (the game has finished loading).
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static void Start(bool firstFrame = true, RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests.prefs");
        File.Delete(PlayerPrefs.FilePath);
        Restart(firstFrame, platform);
    }

    // The game started again over the progress saved to disk so far.
    public static void Restart(bool firstFrame = true, RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        // The billing listeners are added once per process, as on the phone; a new scene needs them again.
        SetStaticField(typeof(AppEventHandler), "listnersAddedBilling", false);
        Engine.ThrowOnScriptException = true;
        GameScene.Load(platform);
        if (firstFrame)
            Engine.Step();
    }

    // A button pressed as the example does it, with the button it was pressed on.
    public static void Press(string method, string button = null)
    {
        Xunit.Assert.StartsWith("Pressed", new Host().Press(method, button));
    }

    // A term in the game's language.
    public static string Text(string term)
    {
        return Missions.instance.GetLanguageSource().GetTermTranslation(term);
    }

    // A key pressed, and the frame that reads it.
    public static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.Step();
    }

    // The rider killed, and the frame that sees it.
    public static void Die()
    {
        GameAttribute.gameAttribute.life = 0;
        Engine.Step();
    }

    // A bomb taken from the first pool and set down at a point.
    public static Bomb Drop(Vector3 at)
    {
        GameObject bomb = Object.FindObjectsOfType<Pull>()[0].GetAvailableObject();
        bomb.transform.position = at;
        bomb.SetActive(true);
        return bomb.GetComponent<Bomb>();
    }

    // Private fields, read and set by reflection.
    public static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static T GetField<T>(object target, string name)
    {
        return (T)GetField(target, name);
    }

    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static void SetStaticField(System.Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }
}
