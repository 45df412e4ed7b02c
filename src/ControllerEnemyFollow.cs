using UnityEngine;

/// <summary>
/// The chasing enemy (ShopCharacter.enemyFollow). Disabled on the menu and in the run's intro;
/// once enabled in a run it rides followDistance behind the player at the player's speed and,
/// through its FollowPlayerBehaviour, takes the player's lane. A crash leaves it behind.
/// The scene keeps its object inactive and its FollowPlayerBehaviour disabled until the chase.
/// </summary>
[RequireComponent(typeof(MovementController), typeof(FollowPlayerBehaviour))]
public class ControllerEnemyFollow : Controller
{
    public float followDistance = 5f;

    bool chasing = false;

    void OnEnable()
    {
        Controller player = GameController.Instance != null ? GameController.Instance.GetPlayerController() : null;
        if (player == null || !GameController.Instance.IsPlaying())
        {
            return;
        }

        DisablePhysics();
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z - followDistance);

        MovementController movementController = GetComponent<MovementController>();
        movementController.SpeedMultiplier = 1f;
        movementController.IsRunning = true;

        FollowPlayerBehaviour followPlayer = GetComponent<FollowPlayerBehaviour>();
        followPlayer.OnStart();
        followPlayer.enabled = true;
        chasing = true;
    }

    void OnDisable()
    {
        // FollowPlayerBehaviour is only switched off once started: its OnDisable needs OnStart.
        if (chasing)
        {
            chasing = false;
            GetComponent<MovementController>().IsRunning = false;
            GetComponent<FollowPlayerBehaviour>().enabled = false;
        }
    }

    /// <summary>
    /// Hit by a bomb: it stops and drops behind for the rest of the run.
    /// </summary>
    public void Crash()
    {
        enabled = false;
    }
}
