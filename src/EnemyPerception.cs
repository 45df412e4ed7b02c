using UnityEngine;

/// <summary>
/// Watches the enemy's distance to the player along z (enemy z - player z). Between StartBehaviour
/// and StopBehaviour, each frame the player runs, it raises OnEnemyIsInCustomRange inside the custom
/// range, OnEnemyReachedMinimunDistanceToPlayer at or below the minimum distance and
/// OnEnemyReachedMaximunDistanceToPlayer at or beyond the maximum.
/// </summary>
public class EnemyPerception : MonoBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [SerializeField] private float minimunDistanceToPlayer;
    [SerializeField] private float maximunDistanceToPlayer;
    //	------------------------------------------------------------------------------------------

    //	------------------------------------SET BY THIS CLASS-----------------------------------
    private bool isPerceiving;
    private bool hasCustomRange;
    private float customRangeMin;
    private float customRangeMax;
    //	------------------------------------------------------------------------------------------

    public delegate void PerceptionEventHandler();

    public event PerceptionEventHandler OnEnemyReachedMinimunDistanceToPlayer;
    public event PerceptionEventHandler OnEnemyReachedMaximunDistanceToPlayer;
    public event PerceptionEventHandler OnEnemyIsInCustomRange;

    public float MinimunDistanceToPlayer
    {
        get { return minimunDistanceToPlayer; }
    }

    public float DistanceToPlayer
    {
        get { return transform.position.z - GameController.Instance.GetPlayerController().transform.position.z; }
    }

//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    public void StartBehaviour()
    {
        isPerceiving = true;
    }

    /// <summary>
    /// Stops watching and forgets the listeners and the custom range, so a boss aborted before it
    /// started is not subscribed twice when it comes again.
    /// </summary>
    public void StopBehaviour()
    {
        isPerceiving = false;
        removeCustomRange();
        OnEnemyReachedMinimunDistanceToPlayer = null;
        OnEnemyReachedMaximunDistanceToPlayer = null;
        OnEnemyIsInCustomRange = null;
    }

    public void setCustomRange( float min, float max )
    {
        customRangeMin = min;
        customRangeMax = max;
        hasCustomRange = true;
    }

    public void removeCustomRange()
    {
        hasCustomRange = false;
    }

    void Update()
    {
        if( !isPerceiving || !GameController.Instance.PlayerIsRunning() )
            return;

        float distance = DistanceToPlayer;

        // Each check reads isPerceiving again, as a listener may stop the perception.
        if( hasCustomRange && distance >= customRangeMin && distance <= customRangeMax && OnEnemyIsInCustomRange != null )
            OnEnemyIsInCustomRange();

        if( isPerceiving && distance <= minimunDistanceToPlayer && OnEnemyReachedMinimunDistanceToPlayer != null )
            OnEnemyReachedMinimunDistanceToPlayer();

        if( isPerceiving && distance >= maximunDistanceToPlayer && OnEnemyReachedMaximunDistanceToPlayer != null )
            OnEnemyReachedMaximunDistanceToPlayer();
    }
}
