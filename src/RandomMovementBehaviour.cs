/*
 * Moves this object between lanes at random intervals. InitBehaviour starts a timer that calls
 * changeLane, and changeLane always schedules the next call, so the chain runs until StopBehaviour
 * or OnEnable clears the timers. On the player's lane a move happens only with
 * changeLaneProbabilityOnPlayersLane; elsewhere it always happens. The target is a random lane
 * other than the current one.
 */
using System;
using UnityEngine;
using AlleTro.Timer;

public class RandomMovementBehaviour : MonoBehaviour
{
    [SerializeField] private float minimunTimeBetweenLaneChanges;
    [SerializeField] private float maximunTimeBetweenLaneChanges;
    [SerializeField] [Range( 0, 1 )] private float changeLaneProbabilityOnPlayersLane;
    private MovementController movementController;


    //  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    void Start()
    {
        movementController = GetComponent<MovementController>();
    }

    void OnEnable()
    {
        TimerManager.Instance.RemoveAllTimersFrom( this );
    }

    public void InitBehaviour()
    {
        TimerManager.Instance.RemoveAllTimersFrom( this );
        // The float Random.Range includes both ends, so each delay lies between the minimum and
        // the maximum.
        TimerManager.Instance.AddTimer( UnityEngine.Random.Range( minimunTimeBetweenLaneChanges, maximunTimeBetweenLaneChanges ), changeLane, this );
    }

    public void StopBehaviour()
    {
        TimerManager.Instance.RemoveAllTimersFrom( this );
    }
    
    private void changeLane()
    {
        if( canChangeLane() )
            movementController.MoveTo( newTargetLane() );

        // Scheduled whether or not a move happened, so the lane checks keep running.
        TimerManager.Instance.AddTimer( UnityEngine.Random.Range( minimunTimeBetweenLaneChanges, maximunTimeBetweenLaneChanges ), changeLane, this );
    }

    private LanePosition newTargetLane()
    {
        LanePosition newTargetLane;
        // Redraws until it picks a lane other than the current one; LanePosition.Lanes needs at
        // least two lanes or this never ends.
        do
            newTargetLane = LanePosition.Lanes[UnityEngine.Random.Range( 0, LanePosition.Lanes.Length )];
        while( newTargetLane == movementController.CurrentLane );

        return newTargetLane;
    }

    private bool canChangeLane()
    {
        if( !isOnPlayersLane() )
            return true;

        // With a probability of 0.3, about three in ten checks on the player's lane lead to a
        // move.
        return UnityEngine.Random.value <= changeLaneProbabilityOnPlayersLane;
    }


    bool isOnPlayersLane()
    {
        // The tolerance is 0.3, a little wider than the 0.25 that FollowPlayerBehaviour uses.
        return Mathf.Abs( movementController.CurrentLane.CentralLanePosition - GameController.Instance.GetPlayerController().transform.position.x ) < .3;
    }
}
