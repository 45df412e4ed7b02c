using System.Collections.Generic;
using AlleTro.Timer;
using UnityEngine;
using Xunit;

// Timers, through TimerManager as the game's scripts use it.
public class TimerTests
{
    [Fact]
    public void TimersFireOnTimeRepeatAndFreezeWhileThePlayerIsNotRunning()
    {
        Play.Start();
        List<string> fired = new List<string>();
        Component owner = GameController.Instance, other = GameAttribute.gameAttribute;
        TimerManager.Instance.AddTimer(0.5f, () => fired.Add("once"), owner);
        TimerManager.Instance.AddTimer(0.5f, () => fired.Add("periodic"), owner, true);
        TimerManager.Instance.AddTimer(0.5f, () => fired.Add("other"), other, true);

        // On the menu the player is not running: nothing advances.
        Engine.RunSeconds(2f);
        Assert.Empty(fired);

        Play.Press("OnClickPlay");
        Engine.RunSeconds(1.01f);
        Assert.Equal(new[] { "once", "periodic", "other", "periodic", "other" }, fired);

        TimerManager.Instance.RemoveAllTimersFrom(owner);
        fired.Clear();
        Engine.RunSeconds(1.01f);
        Assert.Equal(new[] { "other", "other" }, fired);
    }

    // Rule: a timer of no time fires at the next update, a periodic one shorter than a frame
    // fires every frame, and a callback that removes its owner's timers skips no later timer.
    [Fact]
    public void ShortTimersFireAndRemovingTimersInACallbackSkipsNoOther()
    {
        Play.Start();
        Play.Press("OnClickPlay");
        List<string> fired = new List<string>();
        Component owner = GameController.Instance, other = GameAttribute.gameAttribute;
        TimerManager.Instance.AddTimer(0.005f, () => fired.Add("periodic"), other, true);
        TimerManager.Instance.AddTimer(0f, () => { fired.Add("now"); TimerManager.Instance.RemoveAllTimersFrom(owner); }, owner);
        TimerManager.Instance.AddTimer(0f, () => fired.Add("other"), other);
        Engine.Run(3);
        Assert.Equal(new[] { "periodic", "now", "other", "periodic", "periodic" }, fired);
    }
}
