/*
 * Runs a bomber boss from its entrance to its escape. activateBoss places it ahead of the player
 * and moves it at half speed while perception watches the distance. Reaching the custom range
 * starts the boss music. Reaching the minimum distance calls StartBehaviour, which starts random
 * lane changes, the bomb launcher, a timer for the fight's length and a launch timer that
 * reschedules itself. When the length runs out, the boss stops, flees at double speed and drops a
 * reward. The defeat event is raised only once perception reports the maximum distance. Every
 * handler is removed once used, so repeated appearances don't stack subscriptions.
 */
using UnityEngine;
using AlleTro.Timer;

[RequireComponent(typeof(MovementController), typeof(BombLauncher), typeof( EnemyPerception ) )]
public class BomberBossBehaviour : BossBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [SerializeField] protected AnimationCurve bossDurationOverDifficultyLevel;
	[SerializeField] protected AnimationCurve timeBetweenBombLaunchesOverDifficultyLevel;
    [SerializeField] protected float copyMovementDelay;
    [SerializeField] protected GameObject rewardPrefab;
    [SerializeField] protected GameObject[] fleeFromPlayerParticles;

    //	------------------------------------------------------------------------------------------


    //	------------------------------------SET BY THIS CLASS-----------------------------------
    protected RandomMovementBehaviour randomMovementBehaviour;
	protected MovementController movementController;
    protected EnemyPerception perception;
    protected BombLauncher bombLauncher;
    protected TimerManager timerManager;
    protected Controller player;
    protected bool shouldLaunchBomb;
    protected bool bossDefeated;
    protected bool bombArmed;
    protected bool bossStarted;

    public bool BossStarted
    {
        get { return bossStarted; }
    }

//	------------------------------------------------------------------------------------------


//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------


    public override void OnStart ()
	{
		randomMovementBehaviour = GetComponent<RandomMovementBehaviour>();
		movementController = GetComponent<MovementController>();
        timerManager = TimerManager.Instance;
        bombLauncher = GetComponent<BombLauncher>();
        perception = GetComponent<EnemyPerception>();
    }

	void OnDisable()
	{
		behaviourFinished();
    }
	
	protected override void activateBoss()
	{
		// Clears timers and the defeat subscription left from a previous appearance before setting
		// up a new one.
		behaviourFinished();
        perception.StopBehaviour();
        bossDefeated = false;

        for( int i = 0; i < fleeFromPlayerParticles.Length; i++ )
            fleeFromPlayerParticles[i].SetActive( false );

        player = GameController.Instance.GetPlayerController();
        // Starts in the middle lane at initialHeight, initialDistanceToPlayer ahead of the player
        // along z.
        transform.position = new Vector3( GameController.Instance.GetMiddleLaneX(), initialHeight, player.transform.position.z + initialDistanceToPlayer );
        initMovementController();
        initPerception();
    }
	
	protected override void updateAction ()
	{

	}

    protected void launchBomb()
    {
        // bossDefeated ends this self-rescheduling chain once the flee begins.
        if( !bossDefeated )
        {
            if( !bombLauncher.IsItemBelow() )
                bombLauncher.OrderBombLaunching();

            // The interval is read from the curve at this boss's difficulty; if the curve gives 2
            // at difficulty 3, an order is made every 2 s.
            timerManager.AddTimer( timeBetweenBombLaunchesOverDifficultyLevel.Evaluate( difficulty ), launchBomb, this );
        }
    }

    public void OnBossMaximunTimeReached()
    {
        bossDefeated = true;
        stopBehaviour();
        behaviourFinished();
        SoundManager.Instance.ChangeMusic( "MainMusic" );
        FleeFromPlayer();
        // Subscribed only after fleeing starts, so the maximum-distance event counts as a defeat
        // only at this stage.
        perception.OnEnemyReachedMaximunDistanceToPlayer += BossDefeated;
    }
	
	public void StartBehaviour ()
	{
		startBehaviour();
        randomMovementBehaviour.InitBehaviour();
		movementController.SpeedMultiplier = 1f;
		// Unsubscribed so a later return to the minimum distance doesn't restart the fight.
		perception.OnEnemyReachedMinimunDistanceToPlayer -= StartBehaviour;
        bombLauncher.StartBehaviour();
		// The fight's length in seconds comes from the curve at the current difficulty.
		timerManager.AddTimer(bossDurationOverDifficultyLevel.Evaluate( difficulty ), OnBossMaximunTimeReached, this );
        timerManager.AddTimer( timeBetweenBombLaunchesOverDifficultyLevel.Evaluate( difficulty ), launchBomb, this );
        bossStarted = true;
    }
	
	public void BossDefeated()
	{
        perception.OnEnemyReachedMaximunDistanceToPlayer -= BossDefeated;
        // Perception is stopped before the event is raised, because BossManager then parks this
        // boss.
        perception.StopBehaviour();
        RaiseBossDefeatedEvent();
    }

    protected void FleeFromPlayer()
    {
        for( int i = 0; i < fleeFromPlayerParticles.Length; i++ )
            fleeFromPlayerParticles[i].SetActive( true );

        SoundManager.Instance.PlayingSound( "FleeFromPlayer" );
        timerManager.AddTimer( 1.5f, setReward, this );
        // Double speed lets the boss pull away from the player and reach the maximum distance.
        movementController.SpeedMultiplier = 2f;
    }

    protected virtual void setReward()
    {
        Instantiate( rewardPrefab, transform.position, transform.localRotation );
    }
	
	protected void initMovementController ()
	{
		movementController.IsRunning = true;
		movementController.SpeedMultiplier = 0.5f;
	}

	protected void initPerception ()
	{
		perception.OnEnemyReachedMinimunDistanceToPlayer += StartBehaviour;
        perception.StartBehaviour();
        // The custom range runs from the minimum distance to 5 units beyond it, so the music
        // starts just before the fight.
        perception.setCustomRange( perception.MinimunDistanceToPlayer, perception.MinimunDistanceToPlayer + 5f );
        perception.OnEnemyIsInCustomRange += playBossEntrance;
	}

    protected void playBossEntrance()
    {
        SoundManager.Instance.ChangeMusic( "BossMusic" );
        // The custom range is removed and the handler unsubscribed, so the entrance music plays
        // once per activation.
        perception.removeCustomRange();
        perception.OnEnemyIsInCustomRange -= playBossEntrance;
    }

    protected void behaviourFinished()
    {
        TimerManager.Instance.RemoveAllTimersFrom( this );
        // Dropping this subscription means an interrupted flee never reports a defeat.
        perception.OnEnemyReachedMaximunDistanceToPlayer -= BossDefeated;
        randomMovementBehaviour.StopBehaviour();
        bombLauncher.StopBehaviour();
    }

	/// <summary>
	/// Player death, save-me and abort all stop timers, movement, launcher and perception in the
	/// same way; OnDisable skips perception.
	/// </summary>
	protected override void OnPlayerDead()
	{
		behaviourFinished();
        perception.StopBehaviour();
    }

    protected override void OnPlayerUsedSaveMe()
    {
        behaviourFinished();
        perception.StopBehaviour();
    }

    protected override void abortBehaviour()
	{
        behaviourFinished();
        perception.StopBehaviour();
    }
}
