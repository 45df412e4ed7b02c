/*
 * A launcher whose bomb drops straight down instead of using its launch animation. launchBomb
 * detaches the bomb and hands it to Update, which moves it down each frame until it reaches y 0.7.
 * It is then snapped to the ground and its animator gets OnBombLaunched. triggerAnimation is
 * overridden to target only the falling bomb, and prepareBomb calls the base version, so the held
 * bomb and the launcher still get the arming trigger.
 */
using UnityEngine;
using AlleTro.Timer;

public class VerticalBombLauncher : BombLauncher
{
    private Transform bombFalling;
    private bool isBombFalling;
    [SerializeField] private float fallingSpeed = 1;

    //	------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    void Update()
    {
        if( isBombFalling )
        {
            if( bombFalling.position.y <= 0.7f )
            {
                // Snapping to 0 puts the bomb on the ground once it comes within 0.7 of it.
                bombFalling.position = new Vector3( bombFalling.position.x, 0, bombFalling.position.z );
                triggerAnimation( "OnBombLaunched" );
                isBombFalling = false;
            }
            else
            {
                // The game speed is added to fallingSpeed; with 1 plus a speed of 10, the bomb
                // falls 11 units per second.
                Vector3 fallingMovement = Vector3.down * ( fallingSpeed + GameAttribute.gameAttribute.speed ) * Time.deltaTime;
                bombFalling.Translate( fallingMovement );
            }
        }
    }

    protected override void launchBomb()
    {
        if( bomb == null )
            return;
        
        // Only the launcher's animators are triggered here; the bomb's own trigger waits until it
        // lands.
        triggerAnimationOnLauncher( "OnBombLaunched" );
        bomb.transform.parent = null;

        isBombFalling = true;
        // A later launch replaces this reference, so only the newest bomb keeps falling.
        bombFalling = bomb.transform;

        // Translate works in local space by default, so the identity rotation makes its down equal
        // the world's down.
        bombFalling.transform.rotation = Quaternion.identity;
        bomb = null;
        TimerManager.Instance.AddTimer( 0.4f, prepareBomb, this );
    }

    protected override void prepareBomb()
    {
        if( bomb == null )
            setBombAtLaunchPosition();

        // The new bomb and the launcher are armed; the falling bomb is not.
        base.triggerAnimation( "OnBombArmed" );
        TimerManager.Instance.AddTimer( 0.4f, OnBombArmed, this );
    }

    protected override void triggerAnimation( string trigger )
    {
        // Before the first launch there is no falling bomb, so no trigger is sent.
        if( bombFalling != null )
        {
            Animator bombAnimator = bombFalling.GetComponentInChildren<Animator>();
            if( bombAnimator != null )
                bombAnimator.SetTrigger( trigger );
        }
    }
}
