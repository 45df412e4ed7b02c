using UnityEngine;

/// <summary>
/// Drives the animator of a bike's rider: idle on the menu, running in the run's intro.
/// </summary>
public class AnimatorController : MonoBehaviour
{
    int playerId;

    Animator GetAnimator()
    {
        return GetComponentInChildren<Animator>();
    }

    public void Resume()
    {
        Animator animator = GetAnimator();
        if (animator != null)
        {
            animator.speed = 1f;
        }
    }

    public void SetPlayerId(int id)
    {
        playerId = id;
    }

    public void PlayerIdle()
    {
        Animator animator = GetAnimator();
        if (animator != null)
        {
            animator.ResetTrigger("Run");
            animator.Play("Idle");
        }
    }

    public void CharacterRun()
    {
        Animator animator = GetAnimator();
        if (animator != null)
        {
            animator.SetTrigger("Run");
        }
    }
}
