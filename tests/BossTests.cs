using System;
using System.Collections.Generic;
using System.Linq;
using AlleTro;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// Bosses, through BossManager and the scene's two bomber bosses.
public class BossTests
{
    static BossManager Bosses => BossManager.Instance;
    static Transform Player => GameController.Instance.GetPlayerController().transform;

    [Fact]
    public void ABossComesFightsDropsBombsFleesAndIsCounted()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        Play.Press("OnClickPlay");
        Engine.RunSeconds(19.9f);
        Assert.False(Bosses.BossIsOnScene);

        // It comes in the middle lane, 4 up and 40 ahead, at half the player's speed; items stop.
        RunUntil(() => Bosses.BossIsOnScene, 10f);
        BomberBossBehaviour boss = (BomberBossBehaviour)Bosses.SelectedBoss;
        MovementController movement = boss.GetComponent<MovementController>();
        Assert.Equal(0f, boss.transform.position.x);
        Assert.Equal(4f, boss.transform.position.y);
        Assert.InRange(boss.transform.position.z - Player.position.z, 39.5f, 40.5f);
        Assert.True(movement.IsRunning);
        Assert.Equal(0.5f, movement.SpeedMultiplier);
        Assert.False(PatternSystem.instance.ShouldInstantiateItems);
        Assert.Equal(1, Bosses.GameLevel);

        // The boss music within 20, the fight at 15, keeping pace.
        EnemyPerception perception = boss.GetComponent<EnemyPerception>();
        RunUntil(() => AudioMixerSnapshot.Current.name == "BossGameplay", 10f);
        Assert.InRange(perception.DistanceToPlayer, 15f, 20f);
        Assert.False(boss.BossStarted);
        RunUntil(() => boss.BossStarted, 5f);
        Assert.Contains("logEventGoogleAnalytics Game Level1_Boss Start1stTime", Bridge.Requests);
        Assert.Equal(1f, movement.SpeedMultiplier);

        // 15 s of fight at difficulty 1: lane changes and a bomb every 2 s.
        HashSet<float> lanes = new HashSet<float>(), bombs = new HashSet<float>();
        RunUntil(() =>
        {
            lanes.Add(boss.transform.position.x);
            foreach (Bomb bomb in UnityEngine.Object.FindObjectsOfType<Bomb>())
                if (bomb.transform.parent == null && bomb.transform.position.y == 0f)
                    bombs.Add(bomb.transform.position.z);
            return movement.SpeedMultiplier == 2f;
        }, 20f);
        Assert.True(lanes.Any(x => Mathf.Abs(x) == 2.5f), "it changed lanes");
        Assert.Equal(7, bombs.Count);

        // It flees: the end logged, main music, particles and sound; the reward 1.5 s later.
        Assert.Contains("logEventGoogleAnalytics Game Level1_Boss End1stTime", Bridge.Requests);
        Assert.Equal("MainGameplay", AudioMixerSnapshot.Current.name);
        Assert.True(boss.transform.Find("FleeParticles").gameObject.activeSelf);
        Assert.Equal(1, SoundManager.Instance.fleeFromPlayer.PlayCount);
        float fled = Time.time;
        RunUntil(() => GameObject.Find("BossReward(Clone)") != null, 2f);
        Assert.InRange(Time.time - fled, 1.49f, 1.51f);
        GameObject reward = GameObject.Find("BossReward(Clone)");
        Assert.Equal(boss is HelicopterBomberBossBehaviour ? 0f : 4f, reward.transform.position.y);

        // At 60 ahead it is defeated: the next level's start, parked, items back, counted.
        float gap = 0f;
        RunUntil(() => { if (Bosses.BossIsOnScene) gap = perception.DistanceToPlayer; return !Bosses.BossIsOnScene; }, 6f);
        Assert.InRange(gap, 59.5f, 60f);
        Assert.Contains("logEventGoogleAnalytics Game Level2 Start1stTime", Bridge.Requests);
        Assert.Equal(-10f, boss.transform.position.y);
        Assert.True(PatternSystem.instance.ShouldInstantiateItems);
        Assert.Equal(2, Bosses.GameLevel);
        Play.Press("OnClickGPPause");
        Play.Press("OnClickGPBack");
        Assert.Equal("Level2", Bosses.LevelReachedLastGame);
    }

    // Rule: the first boss waits 20 s of running outside the tutorial, each later one 30 s after the last.
    [Fact]
    public void TheFirstBossWaits20sAfterTheTutorialAndEachLaterOne30sAfterTheLast()
    {
        Play.Start();
        Play.SetField(Bosses, "bossAppearanceProbability", 100f);
        Play.Press("OnClickPlay");
        RunUntil(() => !GameData.LoadTutorial(), 40f);
        Engine.RunSeconds(19.9f);
        Assert.False(Bosses.BossIsOnScene);
        Engine.RunSeconds(0.2f);
        Assert.True(Bosses.BossIsOnScene);

        ((BomberBossBehaviour)Bosses.SelectedBoss).BossDefeated();
        Assert.False(Bosses.BossIsOnScene);
        Engine.RunSeconds(29.9f);
        Assert.False(Bosses.BossIsOnScene);
        Engine.RunSeconds(0.2f);
        Assert.True(Bosses.BossIsOnScene);
        Assert.Equal(2, Bosses.GameLevel);

        // A new game's first boss waits 20 s again.
        Play.Press("OnClickGPPause");
        Play.Press("OnClickGPBack");
        Play.Press("OnClickPlay");
        Engine.RunSeconds(19.9f);
        Assert.False(Bosses.BossIsOnScene);
        Engine.RunSeconds(0.2f);
        Assert.True(Bosses.BossIsOnScene);
    }

    // Rule: a save me aborts the boss and brings one back 3 s later at the same difficulty; a run
    // left during a fight leaves no boss behind in the next run.
    [Fact]
    public void ASaveMeBringsTheBossBackAtItsDifficultyAndALeftRunLeavesNoFight()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        Play.SetField(Bosses, "bossAppearanceProbability", 100f);
        Play.Press("OnClickPlay");
        RunUntil(() => Bosses.BossIsOnScene, 21f);
        ((BomberBossBehaviour)Bosses.SelectedBoss).BossDefeated();
        RunUntil(() => Bosses.BossIsOnScene, 31f);
        RunUntil(() => Bridge.Requests.Contains("logEventGoogleAnalytics Game Level2_Boss Start1stTime"), 10f);

        Play.Die();
        Play.Press("OnClickGPSaveMe");
        Assert.False(Bosses.BossIsOnScene);
        Assert.Equal("MainGameplay", AudioMixerSnapshot.Current.name);
        Assert.False(PatternSystem.instance.ShouldInstantiateItems);
        Engine.RunSeconds(2.9f);
        Assert.False(Bosses.BossIsOnScene);
        Engine.RunSeconds(0.2f);
        Assert.True(Bosses.BossIsOnScene);
        Assert.Equal(2, Bosses.GameLevel);
        RunUntil(() => Bridge.Requests.Count(r => r == "logEventGoogleAnalytics Game Level2_Boss Start1stTime") == 2, 10f);

        BossBehaviour boss = Bosses.SelectedBoss;
        Play.Press("OnClickGPPause");
        Play.Press("OnClickGPBack");
        Assert.Equal(-10f, boss.transform.position.y);
        Play.Press("OnClickPlay");
        Engine.RunSeconds(16f);
        Assert.True(GameController.Instance.PlayerIsRunning());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bomb>());
        Assert.DoesNotContain("logEventGoogleAnalytics Game Level2_Boss End1stTime", Bridge.Requests);
    }

    // Rule: a launch order waits until the bomb is armed and nothing (on the items layer) is below.
    [Fact]
    public void ALaunchOrderWaitsUntilTheBombIsArmedAndNothingIsBelow()
    {
        Play.Start();
        Play.Press("OnClickPlay");
        VerticalBombLauncher launcher = UnityEngine.Object.FindObjectsOfType<VerticalBombLauncher>()[0];
        launcher.transform.position = new Vector3(0f, 4f, Player.position.z + 60f);
        Transform launchPosition = launcher.transform.Find("LaunchPosition");

        launcher.StartBehaviour();
        launcher.OrderBombLaunching();
        Bomb first = launchPosition.GetComponentInChildren<Bomb>();
        Engine.RunSeconds(0.38f);
        Assert.Same(launchPosition, first.transform.parent);
        Engine.RunSeconds(0.04f);
        Assert.Null(first.transform.parent);

        GameObject below = new GameObject("Obstacle");
        below.layer = GameScene.ItemsLayer;
        below.AddComponent<BoxCollider>();
        below.transform.position = new Vector3(0f, 0.5f, launcher.transform.position.z);
        Engine.RunSeconds(1f);
        Bomb second = launchPosition.GetComponentInChildren<Bomb>();
        launcher.OrderBombLaunching();
        Engine.RunSeconds(1f);
        Assert.Same(launchPosition, second.transform.parent);
        below.SetActive(false);
        launcher.OrderBombLaunching();
        Assert.Null(second.transform.parent);
    }

    // Runs frame by frame until done (failing after the seconds given), the player moving out of
    // the lane of a bomb ahead as a user does.
    internal static void RunUntil(Func<bool> done, float seconds, bool dodge = true)
    {
        for (int frames = 0; !done(); frames++)
        {
            Assert.True(frames * Engine.FrameTime < seconds, "not within " + seconds + " s");
            Controller player = GameController.Instance.GetPlayerController();
            if (dodge && player != null && GameController.Instance.PlayerIsRunning())
            {
                int lane = Mathf.RoundToInt(player.GetPositionStand().CentralLanePosition / 2.5f);
                foreach (Bomb bomb in UnityEngine.Object.FindObjectsOfType<Bomb>())
                {
                    float ahead = bomb.transform.position.z - player.transform.position.z;
                    if (bomb.transform.parent == null && ahead > -1.5f && ahead < 8f && Mathf.Abs(bomb.transform.position.x - lane * 2.5f) < 1.5f)
                        Engine.PressKey(lane < 1 ? KeyCode.RightArrow : KeyCode.LeftArrow);
                }
            }
            Engine.Step();
        }
    }
}
