using UnityEngine;
using System;
using I2.Loc;

/// <summary>
/// The missions, in groups of three. The current group is the first one with a mission not done;
/// when its three are done the next group comes. Using a consumable or getting a magic box counts
/// toward the current group's mission with that key, which is done at its goal.
/// </summary>
public class Missions : MonoBehaviour
{
    [Serializable]
    public class Mission
    {
        public string key;      // "USE_IMPULSE", "USE_SHIELD", "USE_FULLMULTIPLY", "USE_MAGIC_BOX"
        public int goal;
        public string term;     // localization term of its text
    }

    //	------------------------------------SET BY THE EDITOR------------------------------------
    public Mission[] missions = new Mission[0];
    public LanguageSource languageSource;
    //	------------------------------------------------------------------------------------------

    private int[] counts;
    private int totalMagicBoxes;

    public static Missions instance;

    public static Missions Instance
    {
        get
        {
            return instance;
        }
    }

    public int TotalMagicBoxesObtained
    {
        get
        {
            return totalMagicBoxes;
        }
    }

    void Awake()
    {
        instance = this;
        counts = new int[missions.Length];
        for (int i = 0; i < missions.Length; i++)
        {
            counts[i] = GameData.LoadMissionCount(i);
        }
        totalMagicBoxes = GameData.LoadTotalMagicBoxes();
    }

    public LanguageSource GetLanguageSource()
    {
        return languageSource != null ? languageSource : LocalizationManager.Sources[0];
    }

    /// <summary>
    /// Index of the first mission of the current group (the last group once all are done).
    /// </summary>
    public int GetFirstMissionInGroup()
    {
        for (int first = 0; first < missions.Length; first += 3)
        {
            for (int i = first; i < first + 3 && i < missions.Length; i++)
            {
                if (!GameData.LoadMissionDone(i))
                {
                    return first;
                }
            }
        }
        return Mathf.Max(0, (missions.Length - 1) / 3 * 3);
    }

    public bool IsMissionKeyActive(string key)
    {
        return GetActiveMission(key) >= 0;
    }

    /// <summary>
    /// The current group's mission with this key that is not done, or -1.
    /// </summary>
    int GetActiveMission(string key)
    {
        int first = GetFirstMissionInGroup();
        for (int i = first; i < first + 3 && i < missions.Length; i++)
        {
            if (missions[i].key == key && !GameData.LoadMissionDone(i))
            {
                return i;
            }
        }
        return -1;
    }

    public string GetMissionText(int mission)
    {
        return GetLanguageSource().GetTermTranslation(missions[mission].term);
    }

    public int GetMissionCount(int mission)
    {
        return counts[mission];
    }

    void CountMission(string key)
    {
        int mission = GetActiveMission(key);
        if (mission < 0)
        {
            return;
        }
        counts[mission]++;
        GameData.SaveMissionCount(mission, counts[mission]);
        if (counts[mission] >= missions[mission].goal)
        {
            GameData.SaveMissionDone(mission, true);
        }
    }

    public void OnPlayerGetsMagicBox()
    {
        totalMagicBoxes++;
        CountMission("USE_MAGIC_BOX");
    }

    public void OnPlayerUsesImpulse()
    {
        CountMission("USE_IMPULSE");
    }

    public void OnPlayerUsesShield()
    {
        CountMission("USE_SHIELD");
    }

    public void OnPlayerUsesFullMultiply()
    {
        CountMission("USE_FULLMULTIPLY");
    }

    public void ResetMissions()
    {
        for (int i = 0; i < missions.Length; i++)
        {
            counts[i] = 0;
            GameData.SaveMissionDone(i, false);
            GameData.SaveMissionCount(i, 0);
        }
        totalMagicBoxes = 0;
        GameData.SaveTotalMagicBoxes(0);
        GameData.SaveToDisk();
    }
}
