// Stand-in for the phone's native message box (an Android alert dialog reached through a native
// plugin). Create opens it and writes it to the console; it stays open until the user answers
// (the host's typed input, or a test, calls Answer), which closes it and raises OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dialog
{
    // The open dialogs, the newest on top.
    static readonly List<Dialog> open = new List<Dialog>();

    // The dialog on top, or null when none is open.
    public static Dialog Current { get { return open.Count > 0 ? open[open.Count - 1] : null; } }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public string Yes { get; private set; }   // the buttons' texts; a plain message has "OK" only
    public string No { get; private set; }

    // The user's answer: true for yes / OK, false for no / back.
    public event Action<bool> OnComplete;

    // A plain message with one button.
    public static Dialog Create(string title, string message)
    {
        return Open(new Dialog { Title = title, Message = message, Yes = "OK" });
    }

    // A question with a yes and a no button.
    public static Dialog Create(string title, string message, string yes, string no)
    {
        return Open(new Dialog { Title = title, Message = message, Yes = yes, No = no });
    }

    static Dialog Open(Dialog dialog)
    {
        open.Add(dialog);
        Debug.Log("[Dialog] " + dialog.Title + ": " + dialog.Message + " [" + dialog.Yes + (dialog.No != null ? " / " + dialog.No : "") + "]");
        return dialog;
    }

    // The user answers: the dialog closes, then OnComplete(result). A closed dialog takes no answer.
    public void Answer(bool result)
    {
        if (!open.Remove(this)) return;
        Debug.Log("[Dialog] " + Title + ": answered " + (result ? Yes : (No ?? "back")));
        Action<bool> handler = OnComplete;
        if (handler != null) handler(result);
    }

    // No dialog open.
    public static void ResetForTest()
    {
        open.Clear();
    }
}
