/*
 * Cycles bombs held by a launcher: prepareBomb takes an object from the Pull, parents it to
 * launchPosition and plays the arming animation, and 0.4 s later OnBombArmed marks it armed. If a
 * launch order is already pending, OnBombArmed fires it instead. OrderBombLaunching launches at
 * once when armed, otherwise it records the order. After each launch, prepareBomb runs again 0.4 s
 * later. Every timer is registered with this object as owner, so StartBehaviour and StopBehaviour
 * can cancel the whole cycle.
 */
using UnityEngine;
using AlleTro.Timer;

[RequireComponent( typeof( Pull ) )]
public abstract class BombLauncher : MonoBehaviour
{
    [SerializeField] protected Transform launchPosition;
    [SerializeField] protected Animator[] bombAnimations;
    [SerializeField] private LayerMask avoidObjects;
    protected Pull bombsPull;
    protected GameObject bomb;
    protected bool bombArmed;
    protected bool bombLaunchingOrdered;


//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    void Start()
    {
        bombsPull = GetComponent<Pull>();
    }

    void OnDisable()
    {
        StopBehaviour();
    }

    public void OrderBombLaunching()
    {
        // No launch happens while the downward ray hits an avoided object. In that case the order
        // is only recorded for OnBombArmed to act on.
        if( bombArmed && !IsItemBelow() )
        {
            launchBomb();
            bombArmed = false;
        }

        else
            bombLaunchingOrdered = true;
    }

    protected virtual void launchBomb()
    {
        if( bomb == null )
            return;

        bomb.transform.parent = null;
        triggerAnimation( "OnBombLaunched" );
        // Clearing bomb makes the next prepareBomb fetch a fresh object from the Pull.
        bomb = null;
        TimerManager.Instance.AddTimer( 0.4f, prepareBomb, this );
    }

    protected virtual void prepareBomb()
    {
        // A bomb still held, for example after StartBehaviour cancelled a pending disableBomb, is
        // reused rather than replaced.
        if( bomb == null )
            setBombAtLaunchPosition();

        triggerAnimation( "OnBombArmed" );
        TimerManager.Instance.AddTimer( 0.4f, OnBombArmed, this );
    }

    public void StartBehaviour()
    {
        // Cancels any pending prepare, arm or disable timer from an earlier cycle before a new one
        // starts.
        TimerManager.Instance.RemoveAllTimersFrom( this );
        triggerAnimationOnLauncher( "Reset" );
        resetAnimation();
        prepareBomb();
    }

    public void StopBehaviour()
    {
        bombArmed = false;
        bombLaunchingOrdered = false;
        triggerAnimationOnLauncher( "OnBombLaunched" );
        TimerManager.Instance.RemoveAllTimersFrom( this );
        // The held bomb is hidden 0.4 s later, after the launcher's animation. A StartBehaviour
        // call within that time removes this timer and keeps the bomb.
        TimerManager.Instance.AddTimer( 0.4f, disableBomb, this );
    }

    protected virtual void OnBombArmed()
    {
        if( bombLaunchingOrdered && !IsItemBelow() )
        {
            launchBomb();
            bombLaunchingOrdered = false;
        }

        else
            bombArmed = true;
    }

    protected void disableBomb()
    {
        if( bomb != null )
        {
            bomb.SetActive( false );
            bomb = null;
        }
    }

    protected void setBombAtLaunchPosition()
    {
        bomb = bombsPull.GetAvailableObject();
        // The bomb's animator speed is reset to 1 each time it is placed.
        Animator bombAnimator = bomb.GetComponentInChildren<Animator>();

        if( bombAnimator != null )
            bombAnimator.speed = 1;
		
        bomb.transform.position = launchPosition.position;
        bomb.transform.rotation = launchPosition.rotation;
        bomb.transform.parent = launchPosition;
        bomb.SetActive( true );
    }

    protected virtual void triggerAnimation( string trigger )
    {
        // Needs a held bomb; launchBomb calls this before it clears the field.
        Animator bombAnimator = bomb.GetComponentInChildren<Animator>();

        if( bombAnimator != null )
            bombAnimator.SetTrigger( trigger );

        triggerAnimationOnLauncher( trigger );
    }

    protected void triggerAnimationOnLauncher( string trigger )
    {
        for( int i = 0; i < bombAnimations.Length; i++ )
            bombAnimations[i].SetTrigger( trigger );
    }

    protected void resetAnimation()
    {
        for( int i = 0; i < bombAnimations.Length; i++ )
        {
            bombAnimations[i].ResetTrigger( "OnBombLaunched" );
            bombAnimations[i].ResetTrigger( "OnBombArmed" );
            bombAnimations[i].ResetTrigger( "Reset" );
        }
    }

    public bool IsItemBelow()
    {
        Ray ray = new Ray( transform.position, Vector3.down );
        RaycastHit hit;
        // True when any collider on the avoidObjects layers lies within 10 units straight below
        // the launcher.
        return Physics.Raycast( ray, out hit, 10f, avoidObjects );
    }
}
