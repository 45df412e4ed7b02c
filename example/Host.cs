// The host's typed commands: a button pressed, frames or seconds run, a key, an answer to the
// open dialog, the app sent to the background and back, the device's platform and network, and
// what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Host
{
    public const string Help =
        "press METHOD [BUTTON]  press a button: a GUICallbacks OnClick method, with the button's name where several call it\n" +
        "frames N | seconds S   run N frames or S seconds\n" +
        "key Escape|Left|Right  press a key\n" +
        "yes | no               answer the open dialog\n" +
        "background | foreground  send the app to the background and back\n" +
        "platform editor|android, network on|off  what the device reports\n" +
        "show                   what the screen shows\n" +
        "quit";

    public string Execute(string line)
    {
        // A null line is treated as empty, and splitting on whitespace with RemoveEmptyEntries
        // lets words be separated by any run of spaces.
        string[] words = (line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "Empty input: type help for the commands.";
        string arg = words.Length > 1 ? words[1] : string.Empty;
        // Command words match in any case, but arguments such as Escape, android or on must match
        // exactly.
        switch (words[0].ToLowerInvariant())
        {
            case "help":
                return Help;
            case "press":
                // A third word names the button, and any words after it are ignored.
                return Press(arg, words.Length > 2 ? words[2] : null);
            case "frames":
                int frames;
                if (!int.TryParse(arg, out frames))
                    return "frames takes a whole number.";
                Engine.Run(frames);
                return "Ran " + frames + " frames.";
            case "seconds":
                float seconds;
                // InvariantCulture makes 0.5 parse the same way on any machine locale.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "seconds takes a number.";
                Engine.RunSeconds(seconds);
                return "Ran " + seconds.ToString(CultureInfo.InvariantCulture) + " s.";
            case "key":
                KeyCode key;
                if (arg == "Escape") key = KeyCode.Escape;
                else if (arg == "Left") key = KeyCode.LeftArrow;
                else if (arg == "Right") key = KeyCode.RightArrow;
                else return "key takes Escape, Left or Right.";
                Engine.PressKey(key);
                // One step after the key, so the frame that reads it runs before the reply.
                Engine.Step();
                return "Pressed " + arg + ".";
            case "yes":
            case "no":
                Dialog dialog = Dialog.Current;
                if (dialog == null)
                    return "No dialog is open.";
                // Answers with true for yes and false for no.
                dialog.Answer(words[0].ToLowerInvariant() == "yes");
                Engine.Step();
                return "Answered " + words[0] + ".";
            case "background":
            case "foreground":
                // The broadcast passes true when going to the background and false when coming
                // back, the pause state OnApplicationPause receives.
                Engine.Broadcast("OnApplicationPause", words[0].ToLowerInvariant() == "background");
                Engine.Step();
                return "The app is in the " + words[0].ToLowerInvariant() + ".";
            case "platform":
                if (arg == "android") Application.platform = RuntimePlatform.Android;
                else if (arg == "editor") Application.platform = RuntimePlatform.WindowsEditor;
                else return "platform takes editor or android.";
                return "Platform: " + Application.platform + ".";
            case "network":
                // on reports a local-network connection, and off reports none.
                if (arg == "on") Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                else if (arg == "off") Application.internetReachability = NetworkReachability.NotReachable;
                else return "network takes on or off.";
                return "Network: " + Application.internetReachability + ".";
            case "show":
                return Screen();
            case "quit":
                // Quit is requested, and the reply is still returned.
                Application.Quit();
                return "Bye.";
        }
        // Reached only for an unknown command word, since every known one returns inside the
        // switch.
        return "Unknown command: " + words[0] + " (type help).";
    }

    // As NGUI does: a press goes through the button that calls the callback (the named one, or the
    // only one), a disabled button or one not shown sends no click, and the phone's open message
    // box takes every press. UIButton.current is the pressed button while its callback runs, and a
    // card pressed in a shop grid is first centred.
    public string Press(string method, string buttonName)
    {
        // Only a public, parameterless instance method of GUICallbacks whose name starts with
        // OnClick counts. Any other name leaves callback null.
        MethodInfo callback = method.StartsWith("OnClick") ? typeof(GUICallbacks).GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) : null;
        if (callback == null)
            return "No button calls '" + method + "' (press takes a GUICallbacks OnClick method).";
        // An open dialog blocks every press, even of a valid button.
        if (Dialog.Current != null)
            return "A dialog is open: answer it first (yes or no).";
        List<UIButton> wired;
        // wired stays null for a callback that no button was wired to. Then, when no name is
        // given, button stays null and the callback runs with UIButton.current null.
        GameScene.Buttons.TryGetValue(method, out wired);
        UIButton button = null;
        if (buttonName == null && wired != null)
        {
            // Several wired buttons need a name, and the reply shows the first and last, such as
            // CarCard01 ... CarCard28.
            if (wired.Count > 1)
                return method + " is on several buttons: name the one pressed (" + wired[0].name + " ... " + wired[wired.Count - 1].name + ").";
            button = wired[0];
        }
        if (buttonName != null)
        {
            GameObject pressed = GameObject.Find(buttonName);
            button = pressed != null ? pressed.GetComponent<UIButton>() : null;
            if (button == null)
                return "No button " + buttonName + " on the screen.";
            // A named button is checked against the wired ones only when the callback has any.
            if (wired != null && !wired.Contains(button))
                return buttonName + " does not call " + method + ".";
        }
        if (button != null && !button.gameObject.activeInHierarchy)
            return button.name + " is not on the screen.";
        if (button != null && !button.isEnabled)
            return button.name + " is disabled.";
        if (buttonName != null)
        {
            GUIGrid grid = button.transform.parent.GetComponent<GUIGrid>();
            if (grid != null)
            {
                // Shifting the grid by this difference puts the card at its panel's x, or at 0
                // with no panel. With the panel at 0 and card 5 at x 12, the grid moves by -12.
                float centre = grid.transform.parent != null ? grid.transform.parent.position.x : 0f;
                grid.transform.position += new Vector3(centre - button.transform.position.x, 0f, 0f);
            }
        }
        // An exception from the callback leaves Press before UIButton.current is cleared and
        // before the step.
        UIButton.current = button;
        callback.Invoke(GUICallbacks.instance, null);
        UIButton.current = null;
        Engine.Step();
        return "Pressed " + method + (buttonName != null ? " on " + buttonName : string.Empty) + ".";
    }

    // The open panels, the labels' texts (prices with their icons), the lit upgrade bars, the disabled
    // buttons and the open dialog.
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("Panels:");
        // GetComponentsInChildren without includeInactive skips inactive objects, so only the
        // panels shown are listed. Widget's capitalised names give them the Panel prefix.
        foreach (Transform t in GameScene.Ui.GetComponentsInChildren<Transform>())
        {
            if (t.name.StartsWith("Panel"))
                screen.Append(' ').Append(t.name);
        }
        foreach (UILabel label in GameScene.Ui.GetComponentsInChildren<UILabel>())
        {
            // Labels with no text are left out.
            if (!string.IsNullOrEmpty(label.text))
                screen.Append("\n  ").Append(label.name).Append(": ").Append(label.text).Append(Beside(label));
        }
        GUIController gui = GUIController.instance;
        // The bars are listed only while the upgrades panel is up.
        if (gui.IsPanelUpgrades())
            screen.Append("\n  Bars lit: nitro ").Append(Lit(gui.nitroBars)).Append(", magnet ").Append(Lit(gui.magnetBars)).Append(", multiplier ").Append(Lit(gui.multBars));
        foreach (UIButton button in GameScene.Ui.GetComponentsInChildren<UIButton>())
        {
            if (!button.isEnabled)
                screen.Append("\n  ").Append(button.name).Append(": disabled");
        }
        if (GameController.Instance.IsPlaying())
            screen.Append('\n').Append(Road());
        Dialog dialog = Dialog.Current;
        if (dialog != null)
            screen.Append("\nDialog: ").Append(dialog.Title).Append(" - ").Append(dialog.Message)
                  .Append(" [").Append(dialog.Yes).Append(dialog.No != null ? " / " + dialog.No : string.Empty).Append(']');
        return screen.ToString();
    }

    // What the screen shows beside a price: its coin or buck icon, and the look of the card it is on.
    static string Beside(UILabel label)
    {
        string beside = string.Empty;
        Transform parent = label.transform.parent;
        // Only price labels get icons. CarPrice looks for its siblings CarCoinPrice and
        // CarBillPrice, and an icon counts only if its own object is active.
        if (!label.name.EndsWith("Price"))
            return beside;
        foreach (string icon in new string[] { "Coin", "Bill" })
        {
            Transform sprite = parent.Find(label.name.Replace("Price", icon + "Price"));
            if (sprite != null && sprite.gameObject.activeSelf)
                beside += icon == "Coin" ? " (coins)" : " (bucks)";
        }
        UIButton card = parent.GetComponent<UIButton>();
        // A card's normal sprite, such as BttYou, follows the icons in brackets.
        return card != null && card.normalSprite != null ? beside + " [" + card.normalSprite + "]" : beside;
    }

    static string Lit(GameObject[] bars)
    {
        int lit = 0;
        foreach (GameObject bar in bars)
            lit += bar.activeSelf ? 1 : 0;
        // Counts the active bars, so three of five lit gives 3/5.
        return lit + "/" + bars.Length;
    }

    // In a run, the road ahead as the 3D view shows it: the bike's lane, a boss and the bombs.
    static string Road()
    {
        Transform player = GameController.Instance.GetPlayerController().transform;
        StringBuilder road = new StringBuilder("Road: you in the ").Append(Lane(player)).Append(" lane");
        BossBehaviour boss = BossManager.Instance.SelectedBoss;
        if (boss != null)
            road.Append("; ").Append(boss.name.Replace("(Clone)", string.Empty)).Append(" over the ").Append(Lane(boss.transform)).Append(" lane, ")
                .Append(Mathf.RoundToInt(boss.transform.position.z - player.position.z)).Append(" ahead");
        foreach (Bomb bomb in UnityEngine.Object.FindObjectsOfType<Bomb>())
            if (bomb.transform.parent == null && bomb.model.activeSelf && bomb.transform.position.z > player.position.z - 1f)
                road.Append("; a bomb ").Append(bomb.transform.position.y > 0f ? "falling on" : "on").Append(" the ").Append(Lane(bomb.transform))
                    .Append(" lane, ").Append(Mathf.RoundToInt(bomb.transform.position.z - player.position.z)).Append(" ahead");
        return road.ToString();
    }

    static string Lane(Transform t)
    {
        // Traced with a lane width of 2: x -2 gives -1 + 1 = 0, the left lane; x 0.9 rounds to 0,
        // the middle lane; x 10 gives 6, clamped to 2, the right lane.
        int lane = Mathf.Clamp(Mathf.RoundToInt(t.position.x / GameController.Instance.GetSizeLaneX()) + 1, 0, 2);
        return new string[] { "left", "middle", "right" }[lane];
    }
}
