using UnityEngine;

/// <summary>
/// A traffic enemy. It drives along its lane at its own speed while the player runs, until a
/// crash hands it to its rigidbody.
/// </summary>
public class ControllerEnemyRandom : Controller
{
    public float speed = 5f;

    bool crashed = false;

    void OnEnable()
    {
        crashed = false;
        DisablePhysics();
    }

    void Update()
    {
        if (!crashed && GameController.Instance.PlayerIsRunning())
        {
            transform.position += Vector3.forward * speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Hit by a bomb: it stops driving and its rigidbody takes the push.
    /// </summary>
    public void Crash()
    {
        crashed = true;
        EnablePhysics();
    }
}
