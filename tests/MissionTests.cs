using AlleTro;
using UnityEngine;
using Xunit;

// Missions, in groups of three (the scene's: impulse 1, shield 1, box 1; multiplier 1,
// impulse 3, box 2; ...).
public class MissionTests
{
    static GUIController Gui { get { return GUIController.instance; } }

    [Fact]
    public void PanelSkipsCountsMovesToTheNextGroupAndKeepsProgressAcrossStarts()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        ShopCharacter.instance.AddShields(1);
        ShopCharacter.instance.AddImpulses(1);
        Play.Press("OnClickOpenMission");
        AssertPanel("Use 1 speed boost", "0 / 1", "Use 1 shield", "0 / 1", "Open 1 mystery safe", "0 / 1");

        // Skip without enough coins: the pack dialog, nothing paid or done.
        Play.Press("OnClickMMBuyMission", "BuyMissionButtons1");
        Assert.NotNull(Dialog.Current);
        Dialog.Current.Answer(false);
        Assert.False(GameData.LoadMissionDone(0));

        ShopCharacter.instance.AddCoins(1200);
        Play.Press("OnClickMMBuyMission", "BuyMissionButtons1");
        Assert.Equal("1000", Gui.totalCoins.text);
        AssertPanel("Use 1 speed boost", "1 / 1", "Use 1 shield", "0 / 1", "Open 1 mystery safe", "0 / 1");
        Assert.Equal(new[] { "StarOn", "StarOff" }, new[] { Gui.missionStarsMM[0].spriteName, Gui.missionStarsMM[1].spriteName });
        Assert.False(Gui.buyMissionButtons[0].isEnabled);
        Assert.StartsWith("logSoftCurrencyPurchase pur_SkipMission_1 Coin_200", Bridge.Requests.FindLast(r => r.Contains("SkipMission")));

        // A box and a shield used in a run finish the group; an impulse then counts toward the next.
        Play.Press("OnClickMMBuyBox");
        Assert.True(GameData.LoadMissionDone(2));
        Play.Press("OnClickPlay");
        Play.Press("OnClickGPUseShield");
        Assert.Equal(3, Missions.instance.GetFirstMissionInGroup());
        Play.Press("OnClickGPUseImpulse");
        Engine.RunSeconds(1f);
        Assert.Equal(1, Missions.instance.GetMissionCount(4));

        // The app goes to the background and is started again.
        Engine.Broadcast("OnApplicationPause", true);
        Play.Restart();
        Play.Press("OnClickOpenMission");
        AssertPanel("Use 1 score multiplier", "0 / 1", "Use 3 speed boosts", "1 / 3", "Open 2 mystery safes", "0 / 2");
    }

    static void AssertPanel(params string[] textsAndProgress)
    {
        Assert.True(Gui.IsPanelMissionGP());
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(textsAndProgress[2 * i], Gui.missionTextsMM[i].text);
            Assert.Equal(textsAndProgress[2 * i + 1], Gui.missionProgressMM[i].text);
        }
    }
}
