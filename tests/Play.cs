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
        typeof(AppEventHandler).GetField("listnersAddedBilling", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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
}
