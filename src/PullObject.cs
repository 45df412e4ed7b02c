/*
 * Tells its pool when this object is done, in one of two ways: two seconds after its renderer
 * leaves every camera, through a TimerManager timer owned by this component, or at once when the
 * player is more than 5 units ahead of it in z.
 */
using UnityEngine;

public class PullObject : MonoBehaviour
{
    public delegate void BecameInvisibleEventHandler(PullObject pullObject);
    public event BecameInvisibleEventHandler OnObjectBecameInvisible;

    void OnBecameInvisible()
    {
        AlleTro.Timer.TimerManager.Instance.AddTimer(2, RaiseBecameInvisibleEvent, this);        
    }

    // Seen again, or taken back by the pool, before the delay ran out: the delay is dropped.
    void OnBecameVisible()
    {
        AlleTro.Timer.TimerManager.Instance.RemoveAllTimersFrom(this);
    }

    void OnDisable()
    {
        AlleTro.Timer.TimerManager.Instance.RemoveAllTimersFrom(this);
    }

    public void RaiseBecameInvisibleEvent()
    {
        OnObjectBecameInvisible(this);
    }

    void FixedUpdate()
    {
        if (GameController.Instance.GetPlayerController() != null)
        {
            // With the player at z 20 and the object at z 14, 20 > 19, so the event fires.
            if(GameController.Instance.GetPlayerController().transform.position.z > transform.position.z+5)
                OnObjectBecameInvisible(this);
        }
    }
}
