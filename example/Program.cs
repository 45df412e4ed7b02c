// The host: does the engine's part and no more. It builds and loads the scene, then reads typed
// commands from standard input, one a line, until their end or a quit.
using System;
using UnityEngine;

public static class Program
{
    // "android" as the first argument starts the game on an Android device (the scripts read the
    // platform when the scene loads); otherwise in the editor.
    public static void Main(string[] args)
    {
        GameScene.Load(args.Length > 0 && args[0] == "android" ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
        Host host = new Host();
        // The first frame: the game finishes loading.
        Engine.Step();
        Console.WriteLine("Type help for the commands.");
        Console.WriteLine(host.Execute("show"));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A typed line that breaks is reported and the game goes on.
            try
            {
                Console.WriteLine(host.Execute(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
        // The end of the typed input ends the app as a quit does.
        Application.Quit();
    }
}
