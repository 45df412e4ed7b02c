// Stand-in for the UniRate plugin, which asks the player to rate the game in the store. Here a
// prompt is counted (Prompts) and written to the console, when the network is reachable.
using UnityEngine;

public class UniRate
{
    static UniRate instance;

    public static UniRate Instance
    {
        get
        {
            if (instance == null) instance = new UniRate();
            return instance;
        }
    }

    // How many rating prompts were shown.
    public int Prompts { get; private set; }

    public void RateIfNetworkAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("[UniRate] no network: no rating prompt");
            return;
        }
        Prompts++;
        Debug.Log("[UniRate] rating prompt: rate the game in the store");
    }

    // No prompts shown.
    public static void ResetForTest()
    {
        instance = null;
    }
}
