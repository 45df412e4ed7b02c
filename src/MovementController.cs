using UnityEngine;

/// <summary>
/// Moves a boss or an enemy forward along z at SpeedMultiplier times the player's speed while
/// IsRunning and the player runs, and sideways to the lane ordered by MoveTo at lateralSpeed.
/// </summary>
public class MovementController : MonoBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [SerializeField] private float lateralSpeed = 10f;
    //	------------------------------------------------------------------------------------------

    //	------------------------------------SET BY THIS CLASS-----------------------------------
    private bool isRunning;
    private float speedMultiplier = 1f;
    private LanePosition targetLane;
    //	------------------------------------------------------------------------------------------


    public bool IsRunning
    {
        get { return isRunning; }
        set { isRunning = value; }
    }

    public float SpeedMultiplier
    {
        get { return speedMultiplier; }
        set { speedMultiplier = value; }
    }

    /// <summary>
    /// The lane it is moving to, or, when it is not changing lanes, the lane nearest its x (so an
    /// object placed in a lane by its owner is in that lane).
    /// </summary>
    public LanePosition CurrentLane
    {
        get { return targetLane != null ? targetLane : nearestLane(); }
    }

//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    public void MoveTo( LanePosition lane )
    {
        targetLane = lane;
    }

    void Update()
    {
        // Stands still while the player does not run (pause, death, menu).
        if( !GameController.Instance.PlayerIsRunning() )
            return;

        Vector3 position = transform.position;

        if( isRunning )
            position.z += GameAttribute.gameAttribute.speed * speedMultiplier * Time.deltaTime;

        if( targetLane != null )
        {
            position.x = Mathf.MoveTowards( position.x, targetLane.CentralLanePosition, lateralSpeed * Time.deltaTime );
            if( position.x == targetLane.CentralLanePosition )
                targetLane = null;
        }

        transform.position = position;
    }

    private LanePosition nearestLane()
    {
        LanePosition[] lanes = LanePosition.Lanes;
        LanePosition nearest = lanes[0];

        for( int i = 1; i < lanes.Length; i++ )
            if( Mathf.Abs( lanes[i].CentralLanePosition - transform.position.x ) < Mathf.Abs( nearest.CentralLanePosition - transform.position.x ) )
                nearest = lanes[i];

        return nearest;
    }
}
