using AlleTro;
using UnityEngine;
using Xunit;

// Death and save me, through the example's scene.
public class SaveMeTests
{
    static GameController Game { get { return GameController.Instance; } }
    static GameAttribute Run { get { return GameAttribute.gameAttribute; } }
    static GUIController Gui { get { return GUIController.instance; } }
    static AudioSource SaveMeSound { get { return SoundManager.Instance.saveMeSound; } }

    [Fact]
    public void TheRiderDiesOnceIsRevivedAndWhenTheCountdownRunsOutTheScoreShows()
    {
        Controller bike = RunTests.StartRun();
        int deaths = 0, saveMes = 0, finishes = 0;
        bike.OnPlayerDead += () => deaths++;
        Game.OnPlayerUsedSaveMe += () => saveMes++;
        Game.OnGameFinished += () => finishes++;

        // A bomb throws the rider: one death, the run stops, the save-me panel counts down.
        RunTests.DropBombOn(bike);
        Engine.Run(2);
        Assert.True(deaths == 1 && !Game.PlayerIsRunning() && Game.IsPlaying());
        Assert.True(Gui.panelSaveMe.activeSelf && SaveMeSound.isPlaying);
        Assert.Equal("" + (int)Game.saveMeTime, Gui.saveMeTime.text);
        float distance = Run.distance;
        Engine.RunSeconds(1.5f);
        Assert.True(deaths == 1 && Run.distance == distance);
        Assert.Equal("" + ((int)Game.saveMeTime - 1), Gui.saveMeTime.text);

        // No bills in the editor: the revive is free, as is the video's.
        Play.Press("OnClickGPSaveMe");
        Assert.True(saveMes == 1 && Game.PlayerIsRunning() && Gui.panelGame.activeSelf && !SaveMeSound.isPlaying);
        Engine.RunSeconds(1f);
        Assert.True(Run.distance > distance);
        Play.Die();
        Play.Press("OnClickGPSaveMeVideo");
        Assert.True(deaths == 2 && saveMes == 2 && Game.PlayerIsRunning());

        // The countdown runs out: the run ends with its score, the high score saved.
        Play.Die();
        Engine.RunSeconds(Game.saveMeTime + 0.1f);
        Assert.True(deaths == 3 && finishes == 1 && !Game.IsPlaying() && !SaveMeSound.isPlaying);
        Assert.True(Gui.panelScore.activeSelf && Gui.cameraScore.activeSelf && SoundManager.Instance.scoreSound.isPlaying);
        int score = (int)Run.distance;
        Assert.Equal("" + score, Gui.scoreDistance.text);
        Assert.Equal(score, GameData.LoadHighScore());
        Play.Press("OnClickGPShare");
        Assert.Contains(Bridge.Requests, r => r.StartsWith("startShareIntent") && r.Contains(" " + score + " "));

        // A shorter run keeps the high score.
        Play.Press("OnClickGPBack");
        Play.Press("OnClickPlay");
        Play.Die();
        Engine.RunSeconds(Game.saveMeTime + 0.1f);
        Assert.True(Gui.panelScore.activeSelf && GameData.LoadHighScore() == score);
    }

    // Saved bills go first, then the run's (saved 3, run 5, cost 6: saved 0, run 2); a cost of 0
    // revives without a paid revive logged.
    [Fact]
    public void SaveMeTakesSavedBillsFirstThenTheRunsAndSavesToDisk()
    {
        RunTests.StartRun();
        Game.saveMeCost = 6;
        GameData.SaveBill(3);
        Run.bill = 5;
        Play.Die();
        Play.Press("OnClickGPSaveMe");
        Assert.True(Run.life > 0 && GameData.LoadBill() == 0 && Run.bill == 2);
        Assert.Contains("logEventGoogleAnalytics SaveMe Level1 Bucks6", Bridge.Requests);

        GameData.SaveBill(20);
        Play.Die();
        int cost = Game.GetSaveMeCost();
        Play.Press("OnClickGPSaveMe");
        Assert.True(GameData.LoadBill() == 20 - cost && Run.bill == 2);
        Assert.Equal("" + (20 - cost), Gui.totalBills.text);
        Play.Restart();
        Assert.Equal(20 - cost, GameData.LoadBill());

        RunTests.StartRun();
        Game.saveMeCost = 0;
        Play.Die();
        Bridge.Requests.Clear();
        Play.Press("OnClickGPSaveMe");
        Assert.True(Run.life > 0 && Game.PlayerIsRunning());
        Assert.DoesNotContain(Bridge.Requests, r => r.StartsWith("logEventGoogleAnalytics SaveMe"));
    }

    // On a phone without enough bills the countdown holds while a dialog offers bills (or says the
    // store is unavailable); the answer starts it again. The video revives through a rewarded ad.
    [Fact]
    public void OnAPhoneTheCountdownHoldsForTheBillsOfferAndTheVideoRevives()
    {
        RunTests.StartRun(false, RuntimePlatform.Android);
        Play.Die();
        Play.Press("OnClickGPSaveMe");
        Assert.Equal(Play.Text("TEXTOS/TEXTO_19"), Dialog.Current.Title);
        Engine.RunSeconds(Game.saveMeTime + 1f);
        Assert.True(Game.IsPlaying() && Gui.panelSaveMe.activeSelf && !SaveMeSound.isPlaying);
        Dialog.Current.Answer(false);
        Engine.Step();
        Assert.True(SaveMeSound.isPlaying && Gui.saveMeTime.text == "" + (int)Game.saveMeTime);

        Bridge.LoadStoreForTest();
        Engine.RunSeconds(2f);
        Play.Press("OnClickGPSaveMe");
        Assert.Equal(Play.Text("TEXTOS/TEXTO_09"), Dialog.Current.Title);
        Engine.RunSeconds(Game.saveMeTime + 1f);
        Dialog.Current.Answer(false);
        Engine.Step();
        Assert.True(Game.IsPlaying() && Gui.saveMeTime.text == "" + (int)Game.saveMeTime);

        Play.Press("OnClickGPSaveMeVideo");
        Assert.Contains("showHZIncentivizedAd save-me", Bridge.Requests);
        Engine.Run(3);
        Assert.True(Game.PlayerIsRunning() && Gui.panelGame.activeSelf);
    }
}
