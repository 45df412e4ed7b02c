/*
 * Schedules the bosses and tracks level progress. Start instantiates every boss prefab once and
 * parks it below the ground. Each frame while the player runs outside the tutorial with no boss,
 * time is added up. Past the first-boss or between-boss threshold, a probability roll is made each
 * frame. A success starts a coroutine that waits for the pattern system, turns item spawning off
 * and activates a random boss, with the appearance count as its difficulty. Defeat, game end, play
 * and save-me all reset this state. GameLevel and the level string come from the appearance count.
 */
using UnityEngine;
using System.Collections;
using AlleTro.Timer;

public class BossManager : MonoBehaviour 
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [SerializeField] private float minimunTimeUntilFirstTimeBossAppears;
    [SerializeField] private float minimunTimeBetweenBossAppearances;
    /// <summary>
    /// Rolled on every frame once the time threshold has passed, so it is a chance per frame, not
    /// per opportunity.
    /// </summary>
    [SerializeField] [Range( 0, 100 )] private float bossAppearanceProbability;
    [SerializeField] private BossBehaviour[] bossPrefabs;
    //	------------------------------------------------------------------------------------------
    
    //	------------------------------------SET BY THIS CLASS------------------------------------
    private bool hasFirstBossAppeared;
    private bool showingBoss;
    private float timeSinceLastBossAppearance;
    private BossBehaviour selectedBoss;
    private BossBehaviour[] bossInstances;
    private int bossAppearances;
    private string levelReachedLastGame;
    //	------------------------------------------------------------------------------------------

    //	------------------------------------REFERENCES------------------------------------
    private GameController gameController;
    /// <summary>
    /// Assigned in Awake; the last BossManager to wake is the one Instance returns.
    /// </summary>
    private static BossManager instance;
    //	------------------------------------------------------------------------------------------




    public static BossManager Instance
    {
        get
        {
            return instance;
        }
    }

    public BossBehaviour SelectedBoss
    {
        get
        {
            return selectedBoss;
        }
    }




//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------
    
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        timeSinceLastBossAppearance = 0;
        bossAppearances = 0;
        hasFirstBossAppeared = false;
        showingBoss = false;
        levelReachedLastGame = string.Empty;
        gameController = GameController.Instance;
        gameController.OnPlayerUsedSaveMe += OnPlayerUsedSaveMe;
        gameController.OnGameFinished += OnGameFinished;
        gameController.OnPlay += OnPlay;
        selectedBoss = null;
        initBosses();
    }

	// Update is called once per frame
	void Update () 
    {
        // BossIsOnScene also covers the wait inside the coroutine, so only one coroutine is
        // started per appearance.
        if( gameController.PlayerIsRunning() && !GameData.LoadTutorial() && !BossIsOnScene )
        {
            timeSinceLastBossAppearance += Time.deltaTime;

            if( bossShouldAppear() )
                StartCoroutine( showRandomBossWhenPatternSystemIsReady() );
        }
	}

    public bool BossIsOnScene
    {
        // True from the moment the coroutine starts until disableBoss runs, even before
        // selectedBoss is set.
        get { return selectedBoss != null || showingBoss; }
    }

    public void OnGameFinished()
    {
        // Only the first finish after OnPlay is recorded; later calls keep the level already
        // saved.
        if( levelReachedLastGame == string.Empty )
            levelReachedLastGame = gameLavelAsString;

        ResetAll();
    }

    public void OnPlay()
    {
        levelReachedLastGame = string.Empty;
        ResetAll();
    }

    public void ResetAll()
    {
        TimerManager.Instance.RemoveAllTimersFrom( this );
        // A boss still waiting for the pattern system is dropped too.
        StopAllCoroutines();
        showingBoss = false;
        bossAppearances = 0;
        hasFirstBossAppeared = false;
        SoundManager.Instance.ChangeMusic( "MainMusic" );
        // A run left during a fight: the boss's timers and perception are stopped before it is parked.
        if( selectedBoss != null )
            selectedBoss.AbortBehaviour();
        resetSelectedBoss();
        timeSinceLastBossAppearance = 0f;
    }


    IEnumerator showRandomBossWhenPatternSystemIsReady()
    {
        showingBoss = true;

        // yield return 0 resumes on the next frame, so this polls once per frame.
        while( PatternSystem.instance.IsMakingComplexPattern )
            yield return 0;

        // The tutorial flag is checked again because it can change during the wait.
        if( !GameData.LoadTutorial() )
        {
            PatternSystem.instance.ShouldInstantiateItems = false;
            showRandomBoss();
            // Logged after showRandomBoss has incremented bossAppearances, so it names the level
            // that has just ended.
            gameController.GetBridge().logEventGoogleAnalytics( "Game", "Level" + bossAppearances, "End" + ( GameData.IsFirstTimeUse() ? "1stTime" : string.Empty ) );
        }

        else
            showingBoss = false;
    }

    //Sets the boss instances for the first time.
    //We asume that we'll have enought memory to have instances of all bosses at the same time.
    //This means that the performance boost is important and that the memory use of this alternative is acceptible
    private void initBosses()
    {
        bossInstances = new BossBehaviour[bossPrefabs.Length];

        for( int i = 0; i < bossPrefabs.Length; i++ )
        {
            bossInstances[i] = Instantiate( bossPrefabs[i].gameObject ).GetComponent<BossBehaviour>();
            // Bosses are never destroyed; y -10 keeps an idle boss out of view until it is
            // activated.
            bossInstances[i].transform.position = new Vector3( 0, -10, 0 );
            bossInstances[i].OnStart();
        }
    }
	
    void showRandomBoss()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
        // be picked; the instance array has the prefabs' length.
        selectedBoss = bossInstances[Random.Range( 0, bossPrefabs.Length )];
        selectedBoss.OnBossDefeated += onBossDefeated;

        // The increment comes first, so the first boss gets difficulty 1, the second 2, and so on.
        selectedBoss.Activate( ++bossAppearances );

        if( !hasFirstBossAppeared )
            hasFirstBossAppeared = true;
    }

    void onBossDefeated()
    {
        // After the first boss, bossAppearances is 1 and this logs "Level2" as started.
        gameController.GetBridge().logEventGoogleAnalytics( "Game", "Level" + (bossAppearances+1), "Start" + (GameData.IsFirstTimeUse() ? "1stTime" : string.Empty) );
        resetSelectedBoss();
    }

	bool bossShouldAppear()
	{
		return hasPassedEnoughTimeToBossAppearance() && UnityEngine.Random.Range( 0.0f, 100.0f ) < bossAppearanceProbability;
    }
	
    bool hasPassedEnoughTimeToBossAppearance()
    {
        // The first boss waits for minimunTimeUntilFirstTimeBossAppears; every later one waits
        // minimunTimeBetweenBossAppearances from the last reset.
        return timeSinceLastBossAppearance >= ( hasFirstBossAppeared ? minimunTimeBetweenBossAppearances : minimunTimeUntilFirstTimeBossAppears );
    }


	void resetSelectedBoss()
	{
		if( selectedBoss != null )
		{
			disableBoss( selectedBoss );
			// The timer restarts only when a boss was actually removed.
			timeSinceLastBossAppearance = 0;
		}

        // Item spawning is turned back on even when no boss was selected.
        PatternSystem.instance.ShouldInstantiateItems = true;
    }

	void disableBoss( BossBehaviour boss )
    {
		boss.transform.position = new Vector3( 0, -10, 0 );
		selectedBoss.OnBossDefeated -= onBossDefeated;
        selectedBoss = null;
        showingBoss = false;
    }


    public int GameLevel
    {
        // With 2 appearances this is 2 during the fight and 3 once the boss is gone.
        get { return BossIsOnScene ? bossAppearances : bossAppearances + 1; }
    }
    
    string gameLavelAsString
    {
        // Gives, for example, "Boss2" during the second fight and "Level3" after it.
        get { return ( (BossIsOnScene)? "Boss" : "Level" ) + GameLevel.ToString(); }
    }

    public string LevelReachedLastGame
    {
        get { return levelReachedLastGame; }
    }


    public void OnPlayerUsedSaveMe()
    {
        if( BossIsOnScene )
        {
            SoundManager.Instance.ChangeMusic( "MainMusic" );
            if( selectedBoss != null )
            {
                selectedBoss.AbortBehaviour();
                resetSelectedBoss();
                // Undone because showRandomBoss increments again, so the replacement boss keeps
                // the same difficulty.
                bossAppearances--;
            }

            // A boss still waiting for the pattern system comes with the timer only.
            StopAllCoroutines();
            PatternSystem.instance.ShouldInstantiateItems = false;
            // After 3 s a boss is picked at random again, so it can differ from the one aborted.
            TimerManager.Instance.AddTimer( 3f, showRandomBoss, this );
        }
    }
}
