/*
 * Base class for bosses, with hooks that each boss overrides. Activate stores the difficulty,
 * subscribes to the player's death and save-me events, enables the object and hands over to
 * activateBoss. Update forwards to updateAction only while the player is running. OnDisable
 * removes the two subscriptions that Activate added. startBehaviour and stopBehaviour log
 * analytics events labelled with the difficulty.
 */
using UnityEngine;

public abstract class BossBehaviour : MonoBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------

    [SerializeField] protected float initialDistanceToPlayer;
    [SerializeField] protected float initialHeight;

    //	------------------------------------------------------------------------------------------

    //	------------------------------------SET BY THIS CLASS-----------------------------------
    protected int difficulty;
    //	------------------------------------------------------------------------------------------


//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    public delegate void BossDefeatedEventHandler();

    /// <summary>
    /// Raised through RaiseBossDefeatedEvent when a subclass decides the boss is beaten;
    /// BossManager listens to it.
    /// </summary>
    public event BossDefeatedEventHandler OnBossDefeated;
    public abstract void OnStart();
    protected abstract void activateBoss();
    protected abstract void updateAction();
    protected abstract void OnPlayerDead();
    protected abstract void OnPlayerUsedSaveMe();
    protected abstract void abortBehaviour();
    
    void OnDisable()
    {
        GameController.Instance.GetPlayerController().OnPlayerDead -= OnPlayerDead;
        GameController.Instance.OnPlayerUsedSaveMe -= OnPlayerUsedSaveMe;
    }

    void Update()
    {
        if( GameController.Instance.PlayerIsRunning() )
            updateAction();
    }

    public void AbortBehaviour()
    {
        abortBehaviour();
    }

    protected void startBehaviour()
    {
        // With difficulty 2 on a first use this logs "Level2_Boss" and "Start1stTime"; otherwise
        // the suffix is empty.
        GameController.Instance.GetBridge().logEventGoogleAnalytics( "Game", "Level" + difficulty + "_Boss", "Start" + (GameData.IsFirstTimeUse() ? "1stTime" : string.Empty) );
    }

    protected void stopBehaviour()
    {
        GameController.Instance.GetBridge().logEventGoogleAnalytics( "Game", "Level" + difficulty + "_Boss", "End" + (GameData.IsFirstTimeUse() ? "1stTime" : string.Empty) );
    }

    public void Activate( int difficultyLevel )
    {
        difficulty = difficultyLevel;
        // Each Activate adds these handlers, and OnDisable is where they are removed.
        GameController.Instance.GetPlayerController().OnPlayerDead += OnPlayerDead;
        GameController.Instance.OnPlayerUsedSaveMe += OnPlayerUsedSaveMe;
        gameObject.SetActive( true );
        activateBoss();
    }

    protected void RaiseBossDefeatedEvent()
    {
        // The null check covers the case of no subscribers.
        if( OnBossDefeated != null )
            OnBossDefeated();
    }

    protected float colliderHeight()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        // Height of the box collider's top above the pivot, all scaled by local y. A size of 2, a
        // center of 0.5 and a scale of 1 give 1 + 0.5 = 1.5.
        return collider.size.y * transform.localScale.y * 0.5f + collider.center.y * transform.localScale.y;
    }
}
