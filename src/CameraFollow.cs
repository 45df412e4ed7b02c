using UnityEngine;

/// <summary>
/// The game camera. On the menu ShopCharacter places it; during a run, once the intro is over,
/// it follows the player along z at the offset it had when the following began.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instace;

    Transform target;
    float offsetZ;

    void Awake()
    {
        instace = this;
    }

    public void Follow(Transform newTarget)
    {
        target = newTarget;
        offsetZ = transform.position.z - target.position.z;
    }

    public void StopFollowing()
    {
        target = null;
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, target.position.z + offsetZ);
        }
    }
}
