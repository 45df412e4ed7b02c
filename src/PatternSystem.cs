using UnityEngine;
using System.Collections;

/// <summary>
/// The level's pattern spawner. The buttons wait for its loading to complete; BossManager waits
/// for a complex pattern to finish and stops item spawning while a boss is on.
/// </summary>
public class PatternSystem : MonoBehaviour
{
    public static PatternSystem instance;

    bool loadingComplete = false;

    public bool IsMakingComplexPattern { get; }

    public bool ShouldInstantiateItems { get; set; } = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        // The patterns are ready one frame after Start.
        yield return 0;
        loadingComplete = true;
    }

    public bool GetLoadingComplete()
    {
        return loadingComplete;
    }
}
