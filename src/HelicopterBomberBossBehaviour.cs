/*
 * A bomber boss that adds a difficulty curve for patterns and places its reward on the ground. The
 * reward lands at the boss's x and z, or 10 units further ahead when something lies below the
 * boss.
 */
using UnityEngine;

public class HelicopterBomberBossBehaviour : BomberBossBehaviour
{
    //	------------------------------------SET BY THE EDITOR------------------------------------
    [Space( 10 )]
    [SerializeField] private AnimationCurve patternDifficulty;
    //	------------------------------------------------------------------------------------------

    //	------------------------------------SET BY THIS CLASS-----------------------------------
    private GameObject reward;
    //	------------------------------------------------------------------------------------------

//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    public int EvaluateDifficulty()
    {
        // The curve value is cut toward zero, so 2.7 gives 2.
        return (int) patternDifficulty.Evaluate( difficulty );
    }

    protected override void setReward()
    {
        GameObject reward = Instantiate( rewardPrefab, transform.position, transform.localRotation );

        // The reward is placed while inactive and only then enabled.
        reward.SetActive( false );

        // The launcher's downward ray decides: when it hits something, the reward moves 10 units
        // along z.
        if( !bombLauncher.IsItemBelow() )
            reward.transform.position = new Vector3( reward.transform.position.x, 0f, reward.transform.position.z );

        else
            reward.transform.position = new Vector3( reward.transform.position.x, 0f, reward.transform.position.z + 10 );

        reward.SetActive( true );
    }
}
