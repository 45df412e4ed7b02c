using UnityEngine;

/// <summary>
/// The state of the current run: life, speed, distance, bills picked up, and whether it is on,
/// paused or suspended. GameController fills it when a run starts.
/// </summary>
public class GameAttribute : MonoBehaviour
{
    public static GameAttribute gameAttribute;

    public int life;
    public bool pause;
    public bool isPlaying;
    public bool suspended;
    public float speed;
    public float distance;
    public int bill;

    void Awake()
    {
        gameAttribute = this;
    }

    public void Pause()
    {
        pause = true;
        Time.timeScale = 0;
    }

    public void Resume()
    {
        pause = false;
        Time.timeScale = 1;
    }
}
