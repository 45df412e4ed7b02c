using UnityEngine;

/// <summary>
/// A bike. On the menu it is disabled and only its lights and rider are switched. In a run the
/// selected bike's Controller runs it forward at the game's speed, moves it between the three
/// lanes on Left / Right, applies the consumables and tells when its rider dies.
/// Also the base of the enemies, which only use its lights and physics.
/// </summary>
public class Controller : MonoBehaviour
{
    public delegate void PlayerDeadEventHandler();
    public event PlayerDeadEventHandler OnPlayerDead;

    // Seconds of the menu's headlight blink (ShopCharacter.PlayerHeadLights).
    public float headLightsOn = 0.5f;
    public float headLightsOff = 2f;

    public GameObject policeLights;
    public GameObject headLights;
    public GameObject pilot;

    public float laneChangeSpeed = 15f;
    public float impulseTime = 3f;
    public float impulseSpeedFactor = 2f;
    public float fullMultiplyTime = 10f;

    protected int lane = 1;
    bool alive = true;
    bool shield = false;
    float impulseTimeLeft = 0f;
    float fullMultiplyTimeLeft = 0f;

    void Update()
    {
        // Only the bike of the current run is driven; the enemies share this class for lights and
        // physics only.
        if (GameController.Instance.GetPlayerController() != this || !GameController.Instance.IsPlaying())
        {
            return;
        }

        if (alive && GameAttribute.gameAttribute.life <= 0)
        {
            alive = false;
            if (OnPlayerDead != null)
            {
                OnPlayerDead();
            }
        }

        if (GameController.Instance.PlayerIsRunning())
        {
            Run();
        }
    }

    void Run()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow) && lane > 0)
        {
            lane--;
            SoundManager.Instance.PlayingSound("Swap");
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) && lane < 2)
        {
            lane++;
            SoundManager.Instance.PlayingSound("Swap");
        }

        float step = GameAttribute.gameAttribute.speed * Time.deltaTime;
        if (impulseTimeLeft > 0f)
        {
            step *= impulseSpeedFactor;
            impulseTimeLeft -= Time.deltaTime;
            if (impulseTimeLeft <= 0f)
            {
                StopImpulse();
            }
        }

        GameAttribute.gameAttribute.distance += fullMultiplyTimeLeft > 0f ? step * 2f : step;
        if (fullMultiplyTimeLeft > 0f)
        {
            fullMultiplyTimeLeft -= Time.deltaTime;
        }

        Vector3 position = transform.position;
        position.x = Mathf.MoveTowards(position.x, LaneX(), laneChangeSpeed * Time.deltaTime);
        position.z += step;
        transform.position = position;
    }

    float LaneX()
    {
        return GameController.Instance.GetMiddleLaneX() + (lane - 1) * GameController.Instance.GetSizeLaneX();
    }

    /// <summary>
    /// Puts the bike in the middle lane, alive and without effects, ready for a new run.
    /// </summary>
    public void StartRunning()
    {
        lane = 1;
        alive = true;
        shield = false;
        impulseTimeLeft = 0f;
        fullMultiplyTimeLeft = 0f;
        DisablePhysics();
        transform.position = new Vector3(LaneX(), transform.position.y, transform.position.z);
        enabled = true;

        // The engine sound is off while the shop is shown (ShopCharacter.Awake).
        AudioSource engine = GetComponent<AudioSource>();
        if (engine != null)
        {
            engine.enabled = true;
            if (GameData.LoadSound())
            {
                engine.Play();
            }
        }
    }

    public void StopRunning()
    {
        if (impulseTimeLeft > 0f)
        {
            StopImpulse();
        }
        shield = false;
        fullMultiplyTimeLeft = 0f;
        DisablePhysics();
        enabled = false;

        AudioSource engine = GetComponent<AudioSource>();
        if (engine != null)
        {
            engine.Stop();
            engine.enabled = false;
        }
    }

    /// <summary>
    /// Save me: the bike takes physics back, stands upright on its lane and can die again.
    /// </summary>
    public void Revive()
    {
        DisablePhysics();
        transform.position = new Vector3(LaneX(), 0f, transform.position.z);
        transform.rotation = Quaternion.identity;
        alive = true;
    }

    public LanePosition GetPositionStand()
    {
        return LanePosition.Lanes[lane];
    }

    /// <summary>
    /// Hands the bike to its rigidbody, so a push moves it.
    /// </summary>
    public void EnablePhysics()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = false;
            body.useGravity = true;
        }
    }

    protected void DisablePhysics()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
            body.useGravity = false;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }

    public void Impulse()
    {
        if (impulseTimeLeft <= 0f)
        {
            SoundManager.Instance.PlayNitro();
        }
        impulseTimeLeft = impulseTime;
    }

    void StopImpulse()
    {
        impulseTimeLeft = 0f;
        // Run on SoundManager, so the fade goes on when this bike is disabled.
        SoundManager.Instance.StartCoroutine("StopNitro");
    }

    public bool IsImpulseActive()
    {
        return impulseTimeLeft > 0f;
    }

    public void Shield()
    {
        shield = true;
    }

    public bool IsShieldActive()
    {
        return shield;
    }

    public void BreakShield()
    {
        shield = false;
    }

    public void FullMultiply()
    {
        fullMultiplyTimeLeft = fullMultiplyTime;
    }

    public bool IsFullMultiplyActive()
    {
        return fullMultiplyTimeLeft > 0f;
    }

    public void TurnPoliceLightsOn()
    {
        SetActive(policeLights, true);
    }

    public void TurnPoliceLightsOff()
    {
        SetActive(policeLights, false);
    }

    public void TurnHeadLightsOn()
    {
        SetActive(headLights, true);
    }

    public void TurnHeadLightsOff()
    {
        SetActive(headLights, false);
    }

    public void EnablePilot()
    {
        SetActive(pilot, true);
    }

    public void DisablePilot()
    {
        SetActive(pilot, false);
    }

    // An enemy may have no police lights or no rider of its own.
    void SetActive(GameObject part, bool active)
    {
        if (part != null)
        {
            part.SetActive(active);
        }
    }
}
