using UnityEngine;

/// <summary>
/// Runs the game's runs: the start with its intro, the lanes, the HUD, the rider's death with the
/// paid "save me" countdown, the end with the score, and the first run's tutorial.
/// </summary>
public class GameController : MonoBehaviour
{
    public delegate void GameEventHandler();
    public event GameEventHandler OnPlay;
    public event GameEventHandler OnGameFinished;
    public event GameEventHandler OnPlayerUsedSaveMe;

    public static GameController Instance { get; private set; }

    public AlleTro.Bridge bridge;

    public GameObject billParticles, roadParticles, dustParticles;

    public int consumibleItemsMax = 5;

    // Read from GameData in Start; ShopCharacter sets them when they are bought or refunded.
    public bool noAds = false;
    public bool coinsx2 = false;

    // Seconds of the countdown before a paused run goes on (GUIController.Resume).
    public float resumeTime = 3f;

    public float startSpeed = 10f;
    public int startLife = 1;
    public float sizeLaneX = 2.5f;
    public float introTime = 2f;

    // The first save me of a run costs saveMeCost bills, each later one twice the one before.
    public int saveMeCost = 1;
    public float saveMeTime = 5f;

    public string[] tutorialSteps = { "beginning", "left", "right", "shield", "end" };
    public float tutorialStepTime = 5f;
    [HideInInspector]
    public int tutorialStep = 0;

    Controller playerController;
    ControllerEnemyFollow enemyController;
    float introTimeLeft = 0f;
    int saveMesUsed = 0;
    bool saveMeCounting = false;
    bool saveMeHeld = false;
    float saveMeTimeLeft = 0f;
    int saveMeSecondShown = 0;
    float tutorialStepTimePassed = 0f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        noAds = GameData.LoadNoAds();
        coinsx2 = GameData.LoadCoinsx2();
    }

    void Update()
    {
        if (!IsPlaying())
        {
            return;
        }

        if (introTimeLeft > 0f)
        {
            introTimeLeft -= Time.deltaTime;
            if (introTimeLeft <= 0f)
            {
                EndIntro();
            }
        }

        if (saveMeCounting && !saveMeHeld)
        {
            saveMeTimeLeft -= Time.deltaTime;
            if (saveMeTimeLeft <= 0f)
            {
                SaveMeTimeOut();
                return;
            }
            ShowSaveMeTime();
        }

        if (IsDoingTutorial() && PlayerIsRunning() && introTimeLeft <= 0f)
        {
            UpdateTutorial();
        }

        GUIController.instance.SetDistance((int)GameAttribute.gameAttribute.distance);
        GUIController.instance.SetRunBills(GameAttribute.gameAttribute.bill);
    }

    #region Run

    /// <summary>
    /// Called by GUIController.Play. The selected bike starts running at once; the chasing enemy
    /// and the camera join it when the intro is over.
    /// </summary>
    public void StartPlaying()
    {
        if (IsPlaying())
        {
            return;
        }

        ShopCharacter shop = ShopCharacter.instance;
        playerController = shop.GetPlayer().GetComponent<Controller>();
        enemyController = shop.GetEnemy().GetComponent<ControllerEnemyFollow>();

        GameAttribute attribute = GameAttribute.gameAttribute;
        attribute.isPlaying = true;
        attribute.pause = false;
        attribute.suspended = false;
        attribute.life = startLife;
        attribute.speed = startSpeed;
        attribute.bill = 0;
        attribute.distance = 0f;
        Time.timeScale = 1;

        saveMesUsed = 0;
        saveMeCounting = false;
        saveMeHeld = false;
        tutorialStep = 0;
        tutorialStepTimePassed = 0f;
        introTimeLeft = introTime;

        if (OnPlay != null)
        {
            OnPlay();
        }

        // The player's Controller is already set, so StartAnimation hides its rider for the intro.
        shop.StartAnimation();
        shop.StartEnemyAnimation();

        playerController.OnPlayerDead -= PlayerDead;
        playerController.OnPlayerDead += PlayerDead;
        playerController.StartRunning();

        if (introTimeLeft <= 0f)
        {
            EndIntro();
        }
    }

    void EndIntro()
    {
        introTimeLeft = 0f;
        ShopCharacter.instance.EndAnimation();
        ShopCharacter.instance.EndEnemyAnimation();
        playerController.EnablePilot();
        CameraFollow.instace.Follow(playerController.transform);
        enemyController.enabled = true;
    }

    /// <summary>
    /// Ends the run (nothing when none is on): the bike stops, OnGameFinished is raised and the
    /// menu's showcase is set up again. The run's distance stays for the score panel.
    /// </summary>
    public void EndPlaying()
    {
        if (!IsPlaying())
        {
            return;
        }

        GameAttribute attribute = GameAttribute.gameAttribute;
        // A run left in pause stays paused until the next one, so a consumable chosen in it waits.
        attribute.isPlaying = false;
        attribute.suspended = false;
        Time.timeScale = 1;
        StopSaveMeCountDown();

        ShopCharacter shop = ShopCharacter.instance;
        if (introTimeLeft > 0f)
        {
            introTimeLeft = 0f;
            shop.EndAnimation();
            shop.EndEnemyAnimation();
        }
        CameraFollow.instace.StopFollowing();

        playerController.OnPlayerDead -= PlayerDead;
        playerController.StopRunning();
        playerController.EnablePilot();
        AnimatorController animatorController = playerController.GetComponent<AnimatorController>();
        if (animatorController != null)
        {
            animatorController.PlayerIdle();
        }
        enemyController.enabled = false;
        enemyController.gameObject.SetActive(false);

        if (OnGameFinished != null)
        {
            OnGameFinished();
        }

        shop.Init();
    }

    public bool IsPlaying()
    {
        return GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.isPlaying;
    }

    public bool PlayerIsRunning()
    {
        return IsPlaying() && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.life > 0;
    }

    /// <summary>
    /// The selected bike's Controller once a run has begun; null before the first run.
    /// </summary>
    public Controller GetPlayerController()
    {
        return playerController;
    }

    public AlleTro.Bridge GetBridge()
    {
        return bridge;
    }

    public float GetSizeLaneX()
    {
        return sizeLaneX;
    }

    public float GetLeftLaneX()
    {
        return -sizeLaneX;
    }

    public float GetMiddleLaneX()
    {
        return 0f;
    }

    public float GetRightLaneX()
    {
        return sizeLaneX;
    }

    #endregion Run

    #region Save me

    void PlayerDead()
    {
        GUIController.instance.OpenPanelSaveMe();
        SoundManager.Instance.PlaySaveMe();
        StartSaveMeCountDown();
    }

    public int GetSaveMeCost()
    {
        return saveMeCost * (1 << saveMesUsed);
    }

    /// <summary>
    /// Revives the dead rider: life back, the bike upright on its lane, and the run goes on.
    /// </summary>
    public void SaveMe()
    {
        if (!IsPlaying() || GameAttribute.gameAttribute.life > 0)
        {
            return;
        }

        StopSaveMeCountDown();
        saveMesUsed++;
        GameAttribute.gameAttribute.life = startLife;
        playerController.Revive();

        if (OnPlayerUsedSaveMe != null)
        {
            OnPlayerUsedSaveMe();
        }
    }

    public void PauseSaveMeCountDown()
    {
        if (saveMeCounting)
        {
            saveMeHeld = true;
            SoundManager.Instance.PauseSaveMe();
        }
    }

    public void ResumeSaveMeCountDown()
    {
        if (saveMeCounting && saveMeHeld)
        {
            saveMeHeld = false;
            SoundManager.Instance.PlaySaveMe();
        }
    }

    /// <summary>
    /// Starts the countdown again from saveMeTime, while the rider is still dead.
    /// </summary>
    public void ResetSaveMe()
    {
        if (IsPlaying() && GameAttribute.gameAttribute.life <= 0)
        {
            SoundManager.Instance.PlaySaveMe();
            StartSaveMeCountDown();
        }
    }

    void StartSaveMeCountDown()
    {
        saveMeCounting = true;
        saveMeHeld = false;
        saveMeTimeLeft = saveMeTime;
        saveMeSecondShown = -1;
        ShowSaveMeTime();
    }

    void StopSaveMeCountDown()
    {
        saveMeCounting = false;
        saveMeHeld = false;
        SoundManager.Instance.StopSaveMe();
    }

    void ShowSaveMeTime()
    {
        int second = Mathf.CeilToInt(saveMeTimeLeft);
        if (second != saveMeSecondShown)
        {
            saveMeSecondShown = second;
            GUIController.instance.SetSaveMeTime(second);
        }
    }

    /// <summary>
    /// No save me in time: the run ends with the score panel.
    /// </summary>
    void SaveMeTimeOut()
    {
        StopSaveMeCountDown();
        int score = (int)GameAttribute.gameAttribute.distance;
        EndPlaying();

        if (score > GameData.LoadHighScore())
        {
            GameData.SaveHighScore(score);
            GameData.SaveToDisk();
        }

        GUIController.instance.OpenPanelScore();
        CountRaceForAds();
    }

    /// <summary>
    /// Every AppEventHandler.RacesBetweenAds finished runs the "score-menu" ad shows (phones, no
    /// ads not bought, tutorial done).
    /// </summary>
    void CountRaceForAds()
    {
        AppEventHandler.UpdateAddRaces();

        bool isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        if (isiOSorAndroid && !noAds && !GameData.LoadTutorial() && AppEventHandler.GetAddRaces() >= AppEventHandler.RacesBetweenAds)
        {
            AlleTro.Bridge.showHZInterstitialAd("score-menu");
            AppEventHandler.RasetAddRaces();
        }
    }

    #endregion Save me

    #region Tutorial

    /// <summary>
    /// The tutorial runs in the runs of a player who has not finished it yet.
    /// </summary>
    public bool IsDoingTutorial()
    {
        return IsPlaying() && GameData.LoadTutorial();
    }

    public int GetTutorialStepInd(string stepName)
    {
        return System.Array.IndexOf(tutorialSteps, stepName);
    }

    /// <summary>
    /// True once the first half of the current step is over.
    /// </summary>
    public bool PassedBeginningStep2()
    {
        return tutorialStepTimePassed >= tutorialStepTime * 0.5f;
    }

    void UpdateTutorial()
    {
        tutorialStepTimePassed += Time.deltaTime;
        if (tutorialStepTimePassed < tutorialStepTime)
        {
            return;
        }

        tutorialStepTimePassed = 0f;
        if (tutorialStep < tutorialSteps.Length - 1)
        {
            tutorialStep++;
        }
        else
        {
            // Done: GameData no longer asks for it, so bosses and ads may come.
            GameData.SaveTutorial(false);
            GameData.SaveToDisk();
        }
    }

    #endregion Tutorial
}
