/*
 * Moves this object into the player's lane. Each frame it compares the centre of its current lane
 * with the player's x. A gap over 0.25 moves it at once, or after copyMovementDelay through a
 * timer. The timer rechecks the gap when it fires, so a player who came back in time isn't
 * followed. While the gap lasts, Update schedules another timer every frame. OnStart must run
 * before Update, since it sets the references.
 */
using UnityEngine;
using AlleTro.Timer;

public class FollowPlayerBehaviour : MonoBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [SerializeField] private float copyMovementDelay;
    //	------------------------------------------------------------------------------------------

    //	------------------------------------SET BY THIS CLASS-----------------------------------
    private MovementController movementController;
    private TimerManager timerManager;
    private Controller player;
    //	------------------------------------------------------------------------------------------


//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    public void OnStart()
    {
        movementController = GetComponent<MovementController>();
        timerManager = TimerManager.Instance;
        player = GameController.Instance.GetPlayerController();
    }

    void OnDisable()
    {
        timerManager.RemoveAllTimersFrom( this );
    }

    // Update is called once per frame
    void Update()
    {
        if( shouldChangeToPlayersLane() )
            startFollowinPlayer();
    }

    private void startFollowinPlayer()
    {
        if( copyMovementDelay > 0 )
            timerManager.AddTimer( copyMovementDelay, FollowPlayer, this );
        else
            FollowPlayer();
    }

    private void FollowPlayer()
    {
        // Rechecked at fire time because the player may have returned to this lane during the
        // delay.
        if( shouldChangeToPlayersLane() )
            movementController.MoveTo( player.GetPositionStand() );
    }

    private bool shouldChangeToPlayersLane()
    {
        // The 0.25 tolerance keeps small offsets within a lane from counting as a lane change.
        return Mathf.Abs( movementController.CurrentLane.CentralLanePosition - player.transform.position.x ) > .25;
    }
}
