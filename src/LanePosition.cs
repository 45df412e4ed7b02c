using UnityEngine;

/// <summary>
/// One of the three lanes, by the x of its centre. Lanes holds them from left to right (0 left,
/// 1 middle, 2 right), taken from GameController's lane x values. The same lane is the same
/// object, so lanes compare with ==; they are built again only when GameController's values
/// change (a new scene).
/// </summary>
public class LanePosition
{
    //	------------------------------------SET BY THIS CLASS-----------------------------------
    private static LanePosition[] lanes;
    private float centralLanePosition;
    //	------------------------------------------------------------------------------------------


    private LanePosition( float centralLanePosition )
    {
        this.centralLanePosition = centralLanePosition;
    }

    public float CentralLanePosition
    {
        get { return centralLanePosition; }
    }

    public static LanePosition[] Lanes
    {
        get
        {
            GameController gameController = GameController.Instance;

            if( lanes == null || lanes[0].centralLanePosition != gameController.GetLeftLaneX() ||
                lanes[1].centralLanePosition != gameController.GetMiddleLaneX() || lanes[2].centralLanePosition != gameController.GetRightLaneX() )
            {
                lanes = new LanePosition[] { new LanePosition( gameController.GetLeftLaneX() ),
                                             new LanePosition( gameController.GetMiddleLaneX() ),
                                             new LanePosition( gameController.GetRightLaneX() ) };
            }

            return lanes;
        }
    }
}
