using AlleTro.Timer;
using UnityEngine;
using Xunit;

// The run and consumables in a run, through the example's scene.
public class RunTests
{
    static GameController Game { get { return GameController.Instance; } }
    static GameAttribute Run { get { return GameAttribute.gameAttribute; } }
    static GUIController Gui { get { return GUIController.instance; } }

    // A new game and a run past its intro; a plain run unless the tutorial is asked for.
    internal static Controller StartRun(bool tutorial = false, RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Play.Start(platform: platform);
        GameData.SaveTutorial(tutorial);
        return BeginRun();
    }

    internal static Controller BeginRun()
    {
        Play.Press("OnClickPlay");
        Engine.RunSeconds(GameController.Instance.introTime + 0.1f);
        return GameController.Instance.GetPlayerController();
    }

    // Intro, running, lanes, pause and resume, background, home and back.
    [Fact]
    public void ARunStartsWithItsIntroRunsPausesResumesSuspendsAndGoesHome()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        GameData.SaveBundleVersion("1.0");   // the news of a new version are due
        int finishes = 0;
        Game.OnGameFinished += () => finishes++;
        Play.Press("OnClickPlay");
        Controller bike = Game.GetPlayerController();
        Assert.True(Gui.panelGame.activeSelf && Gui.panelNews.activeSelf && !Gui.cameraScore.activeSelf);
        Assert.True(Run.isPlaying && Run.life > 0 && Run.bill == 0);
        // The intro: the camera's "Ini", no rider yet, the chasing enemy shown.
        Assert.True(ShopCharacter.instance.IsAnimation() && ShopCharacter.instance.IsEnemyAnimation() && !bike.pilot.activeSelf);
        Assert.Equal("Ini", CameraFollow.instace.GetComponent<Animation>().LastPlayed);
        Engine.RunSeconds(Game.introTime);
        Assert.False(ShopCharacter.instance.IsAnimation() || ShopCharacter.instance.IsEnemyAnimation());
        Assert.True(bike.pilot.activeSelf);

        float distance = Run.distance, z = bike.transform.position.z;
        Engine.RunSeconds(1f);
        Assert.Equal(Run.speed, Run.distance - distance, 1);
        Assert.Equal(Run.speed, bike.transform.position.z - z, 1);

        // Lanes: one per key, never past the outer ones.
        Play.Key(KeyCode.LeftArrow);
        Play.Key(KeyCode.LeftArrow);
        Assert.Same(LanePosition.Lanes[0], bike.GetPositionStand());
        Engine.RunSeconds(0.5f);
        Assert.Equal(Game.GetLeftLaneX(), bike.transform.position.x, 2);
        for (int i = 0; i < 3; i++)
            Play.Key(KeyCode.RightArrow);
        Assert.Same(LanePosition.Lanes[2], bike.GetPositionStand());

        // Pause: the run and its timers stand still; resume counts down with its sound.
        int fired = 0;
        TimerManager.Instance.AddTimer(0.5f, () => fired++, Game);
        Play.Press("OnClickGPPause");
        Assert.True(Gui.panelPause.activeSelf && !Game.PlayerIsRunning());
        distance = Run.distance;
        Engine.RunSeconds(2f);
        Play.Press("OnClickGPResume");
        Assert.True(Gui.panelGame.activeSelf && SoundManager.Instance.countDownSound.isPlaying);
        Engine.RunSeconds(Game.resumeTime - 0.1f);
        Assert.False(Game.PlayerIsRunning());
        Assert.Equal(distance, Run.distance);
        Engine.RunSeconds(0.6f);
        Assert.True(Game.PlayerIsRunning() && fired == 1 && !SoundManager.Instance.countDownSound.isPlaying);

        // In the background the run is suspended and silent; back, it resumes with the countdown.
        Engine.Broadcast("OnApplicationPause", true);
        distance = Run.distance;
        Engine.RunSeconds(5f);
        Assert.True(Run.suspended && Run.pause && AudioListener.volume == 0f && Run.distance == distance);
        Engine.Broadcast("OnApplicationPause", false);
        Engine.RunSeconds(Game.resumeTime + 0.1f);
        Assert.True(!Run.suspended && AudioListener.volume == 1f && Game.PlayerIsRunning());

        Play.Press("OnClickGPPause");
        Play.Press("OnClickGPHome");
        Assert.True(Gui.panelIni.activeSelf && !Game.IsPlaying() && finishes == 1 && Time.timeScale == 1f);

        // A fresh second run, without the news; Back ends it.
        Gui.ClosePanelNews();
        Play.Press("OnClickPlay");
        Assert.False(Gui.panelNews.activeSelf);
        Assert.True(Run.distance < 1f && !Run.pause && bike.GetPositionStand() == LanePosition.Lanes[1]);
        Play.Press("OnClickGPBack");
        Assert.True(Gui.panelIni.activeSelf && !Game.IsPlaying() && finishes == 2);
    }

    // Consumables in a run, taken once the panel is closed and the countdown is over.
    [Fact]
    public void ConsumablesAreTakenWhenTheRunGoesOnAndDoTheirWork()
    {
        Play.Start();
        ShopCharacter.instance.AddImpulses(1);
        ShopCharacter.instance.AddShields(1);
        GameData.SaveTutorial(false);
        Controller bike = BeginRun();
        Play.Press("OnClickGPOpenConsumibles");
        Assert.True(Gui.panelConsumibles.activeSelf && Run.pause);
        Play.Press("OnClickGPUseImpulse");
        Assert.False(Gui.panelConsumibles.activeSelf);
        Engine.RunSeconds(Game.resumeTime - 0.1f);
        Assert.Equal(1, GameData.LoadImpulses());
        Engine.RunSeconds(0.2f);
        Assert.Equal(0, GameData.LoadImpulses());
        Assert.All(Gui.impulseAmounts, label => Assert.Equal("0", label.text));
        Assert.True(GameData.LoadMissionDone(0));   // the "USE_IMPULSE" mission
        Assert.True(bike.IsImpulseActive() && SoundManager.Instance.nitroSound.isPlaying && SoundManager.Instance.nitroStartSound.isPlaying);
        float distance = Run.distance;
        Engine.RunSeconds(1f);
        Assert.Equal(2 * Run.speed, Run.distance - distance, 1);
        Engine.RunSeconds(bike.impulseTime + 3f);
        Assert.False(bike.IsImpulseActive() || SoundManager.Instance.nitroSound.isPlaying);

        // None owned: nothing happens.
        Play.Press("OnClickGPUseFullMultiply");
        Engine.RunSeconds(Game.resumeTime + 0.1f);
        Assert.False(bike.IsFullMultiplyActive());

        // A shield chosen in a run left in pause waits on the menu for the next run, where it takes
        // the next bomb, and only that one.
        Play.Press("OnClickGPOpenConsumibles");
        Play.Press("OnClickGPUseShield");
        Play.Press("OnClickGPPause");
        Play.Press("OnClickGPHome");
        Engine.RunSeconds(1f);
        Assert.Equal(1, GameData.LoadShields());
        bike = BeginRun();
        Assert.True(bike.IsShieldActive() && GameData.LoadShields() == 0);
        DropBombOn(bike);
        Assert.True(Run.life > 0 && !bike.IsShieldActive());
        DropBombOn(bike);
        Assert.Equal(0, Run.life);
    }

    // In the first run's tutorial the shield is only for its step's second half, and free.
    [Fact]
    public void TheTutorialGivesAFreeShieldOnlyAtItsStepAndEndsByItself()
    {
        Controller bike = StartRun(true);
        Assert.True(Game.IsDoingTutorial());
        int shieldStep = Game.GetTutorialStepInd("shield");
        Play.Press("OnClickGPUseShield");
        Assert.False(bike.IsShieldActive());
        Engine.RunSeconds(shieldStep * Game.tutorialStepTime);
        Assert.Equal(shieldStep, Game.tutorialStep);
        Play.Press("OnClickGPUseShield");
        Assert.False(bike.IsShieldActive());
        Engine.RunSeconds(Game.tutorialStepTime / 2);
        Play.Press("OnClickGPUseShield");
        Assert.True(bike.IsShieldActive());
        Assert.Equal(0, GameData.LoadShields());

        Engine.RunSeconds((Game.tutorialSteps.Length - shieldStep) * Game.tutorialStepTime);
        Assert.False(GameData.LoadTutorial() || Game.IsDoingTutorial());
    }

    internal static void DropBombOn(Controller bike)
    {
        Play.Drop(bike.transform.position + Vector3.up * 0.5f);
        Engine.Step();
    }
}
