/*
 * Drives a hazard item: when something carrying a Controller enters its trigger, the bomb hides
 * its model and collider and shows explosion particles and a ground blast. The reaction depends on
 * the exact Controller type. A follow enemy is only passed to HitObstacleEnemyF. A random enemy is
 * also thrown upward and spun. The plain player controller is thrown only when HitObstaclePlayer
 * returns true. OnEnable turns the effects off, so each reactivation starts with the intact model.
 */
using UnityEngine;

public class Bomb : Item
{
    [SerializeField] float expansiveForce;
    [SerializeField] GameObject explossionParticles;
    [SerializeField] GameObject groundExplossion;
    [SerializeField] GameObject shadow;
    [SerializeField] GameObject hitGroundParticle;

//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    void OnEnable()
    {
        enableExplossionEffects( false );

        if( hitGroundParticle != null )
            hitGroundParticle.SetActive( false );
    }

    public override void Enable()
    {
        this.gameObject.SetActive( true );
    }

    void OnTriggerEnter( Collider colliderHit )
    {
        Controller controller = colliderHit.GetComponent<Controller>();
        
        if( controller == null )
			return;

        // GetType is compared for exact equality, so a subclass of any of these controllers
        // matches no branch and nothing happens.
        if( controller.GetType() == typeof( ControllerEnemyFollow ) )
            HitObstacleEnemyF( (ControllerEnemyFollow)controller );

        else if( controller.GetType() == typeof( ControllerEnemyRandom ) )
        {
            HitObstacleEnemyR( (ControllerEnemyRandom)controller );
            explode( colliderHit );
        }
        
        else if( controller.GetType() == typeof( Controller ) )
        {
            if( HitObstaclePlayer( controller ) )
                explode( colliderHit );

            // The effects show for the player even when HitObstaclePlayer returns false and no
            // force is applied.
            enableExplossionEffects( true );
        }
    }

    public override void ItemGet( Controller controller )
    {

    }


    private void explode( Collider avatar )
    {
        expansiveForceOn( avatar );
        enableExplossionEffects( true );
    }


    private void enableExplossionEffects( bool enabled )
    {
        explossionParticles.SetActive( enabled );
        model.SetActive( !enabled );
        GetComponent<Collider>().enabled = !enabled;
        groundExplossion.SetActive( enabled );
        // Only the height is overwritten: the ground blast keeps its x and z and sits at y 0.01,
        // just above ground level, whatever the bomb's height.
        groundExplossion.transform.position = new Vector3( groundExplossion.transform.position.x, 0.01f, groundExplossion.transform.position.z );

        if( enabled )
            SoundManager.Instance.PlayingSound( "Explosion" );

        if( shadow != null )
            shadow.SetActive( !enabled );
    }

    private void expansiveForceOn( Collider avatar )
    {
        if( avatar.tag == "Player" )
            GameController.Instance.GetPlayerController().EnablePhysics();

        // The rigidbody is the one attached to the collider that hit, so physics must already be
        // enabled on it; for the player EnablePhysics runs just before this.
        avatar.attachedRigidbody.AddForce( Vector3.up * expansiveForce );
        avatar.attachedRigidbody.AddTorque( 2.5f, 0.0f, 1f, ForceMode.Impulse );

        // Life is set to zero only after the push, so a player who hits a bomb that explodes
        // always loses the run.
        if( avatar.tag == "Player" )
            GameAttribute.gameAttribute.life = 0;
    }

    public void OnBarrelHitGround()
    {
        SoundManager.Instance.PlayingSound( "ExplossiveBarrelHitGround" );

        // The particle is placed just ahead of the bomb and unparented, so it stays where the
        // barrel landed even if the bomb moves or is deactivated.
        hitGroundParticle.transform.position = transform.position + Vector3.forward * 0.1f;
        hitGroundParticle.transform.parent = null;
        hitGroundParticle.SetActive( true );
    }
}
