/*
 * Keeps the game's progress and settings in PlayerPrefs, one key per value, each read and written
 * through its own pair of methods. Values that belong to one bike, skin or mission add that item's
 * index to the key, so every item has its own key. Every Save call only changes PlayerPrefs in
 * memory, and nothing reaches disk until SaveToDisk. The static constructor runs on the first use
 * of GameData and notes whether its key was already there. SaveMissionsAttributes copies counters
 * from Missions.instance, and TotalPurchases adds up the per-price-type counters.
 */
using UnityEngine;
using System;

/// <summary>
/// The saved progress and settings: a Load per value over PlayerPrefs and a Save where the game
/// writes it (bools kept as 0 / 1, times as UTC ticks in a string). SaveToDisk writes them.
/// </summary>
public static class GameData
{
    /// <summary>
    /// Set once by the static constructor and never changed, so it keeps its value for the whole
    /// process, even when GameScene.Load runs several times in one run.
    /// </summary>
    private static bool firstTimeUse;

    // GameData's first use notes whether a game was ever started here before.
    static GameData()
    {
        // HasKey is read before SetInt writes the key. In the other order HasKey would always find
        // the key and this would always be false.
        firstTimeUse = !PlayerPrefs.HasKey("FirstTimeUse");
        // The key reaches disk at the next PlayerPrefs.Save, such as the one in SaveToDisk.
        PlayerPrefs.SetInt("FirstTimeUse", 1);
    }

    /// <summary>
    /// True during the game's very first session.
    /// </summary>
    public static bool IsFirstTimeUse() { return firstTimeUse; }

    public static void SaveToDisk() { PlayerPrefs.Save(); }

    /// <summary>
    /// Only a stored 1 reads as true. Any other stored number, such as 2, reads as false.
    /// </summary>
    static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
    static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    /// <summary>
    /// A missing key reads as "0", which is 0 ticks. A stored string that is not a whole number
    /// makes long.Parse throw.
    /// </summary>
    static long GetTicks(string key) { return long.Parse(PlayerPrefs.GetString(key, "0")); }
    /// <summary>
    /// DateTime ticks count 100-nanosecond steps, so a stored value can be compared directly with
    /// DateTime.UtcNow.Ticks.
    /// </summary>
    static void SetTicksNow(string key) { PlayerPrefs.SetString(key, DateTime.UtcNow.Ticks.ToString()); }

    // SETTINGS
    public static bool LoadSound() { return GetBool("Sound", true); }
    public static void SaveSound(bool sound) { SetBool("Sound", sound); }
    public static bool LoadTutorial() { return GetBool("Tutorial", true); }
    public static void SaveTutorial(bool tutorial) { SetBool("Tutorial", tutorial); }
    /// <summary>
    /// An empty string means no version has been stored yet.
    /// </summary>
    public static string LoadBundleVersion() { return PlayerPrefs.GetString("BundleVersion", string.Empty); }
    public static void SaveBundleVersion(string version) { PlayerPrefs.SetString("BundleVersion", version); }
    public static int LoadHighScore() { return PlayerPrefs.GetInt("HighScore", 0); }
    public static void SaveHighScore(int score) { PlayerPrefs.SetInt("HighScore", score); }

    // CURRENCIES
    public static int LoadCoin() { return PlayerPrefs.GetInt("Coin", 0); }
    public static void SaveCoin(int coins) { PlayerPrefs.SetInt("Coin", coins); }
    public static int LoadBill() { return PlayerPrefs.GetInt("Bill", 0); }
    public static void SaveBill(int bills) { PlayerPrefs.SetInt("Bill", bills); }

    // BIKES AND SKINS: unlocked (bought or by box), selected, unlock-all packs
    public static bool LoadUnlockCar(int car) { return GetBool("UnlockCar" + car, false); }
    public static void SaveUnlockCar(bool unlock, int car) { SetBool("UnlockCar" + car, unlock); }
    public static bool LoadUnlockSkin(int skin) { return GetBool("UnlockSkin" + skin, false); }
    public static void SaveUnlockSkin(bool unlock, int skin) { SetBool("UnlockSkin" + skin, unlock); }
    public static bool LoadUnlockCarBox(int car) { return GetBool("UnlockCarBox" + car, false); }
    public static void SaveUnlockCarBox(bool unlock, int car) { SetBool("UnlockCarBox" + car, unlock); }
    public static bool LoadUnlockSkinBox(int skin) { return GetBool("UnlockSkinBox" + skin, false); }
    public static void SaveUnlockSkinBox(bool unlock, int skin) { SetBool("UnlockSkinBox" + skin, unlock); }
    public static bool LoadUnlockAllCars() { return GetBool("UnlockAllCars", false); }
    public static void SaveUnlockAllCars(bool unlock) { SetBool("UnlockAllCars", unlock); }
    public static bool LoadUnlockAllSkins() { return GetBool("UnlockAllSkins", false); }
    public static void SaveUnlockAllSkins(bool unlock) { SetBool("UnlockAllSkins", unlock); }
    /// <summary>
    /// When nothing is stored, index 0 is the bike and the skin selected.
    /// </summary>
    public static int LoadSelectPlayer() { return PlayerPrefs.GetInt("SelectPlayer", 0); }
    public static void SaveSelectPlayer(int car) { PlayerPrefs.SetInt("SelectPlayer", car); }
    public static int LoadSelectSkin() { return PlayerPrefs.GetInt("SelectSkin", 0); }
    public static void SaveSelectSkin(int skin) { PlayerPrefs.SetInt("SelectSkin", skin); }

    // UPGRADES, per bike
    public static int LoadNitroLevel(int car) { return PlayerPrefs.GetInt("NitroLevel" + car, 0); }
    public static void SaveNitroLevel(int level, int car) { PlayerPrefs.SetInt("NitroLevel" + car, level); }
    public static int LoadMagnetLevel(int car) { return PlayerPrefs.GetInt("MagnetLevel" + car, 0); }
    public static void SaveMagnetLevel(int level, int car) { PlayerPrefs.SetInt("MagnetLevel" + car, level); }
    public static int LoadMultScoreLevel(int car) { return PlayerPrefs.GetInt("MultScoreLevel" + car, 0); }
    public static void SaveMultScoreLevel(int level, int car) { PlayerPrefs.SetInt("MultScoreLevel" + car, level); }

    // CONSUMABLES
    public static int LoadImpulses() { return PlayerPrefs.GetInt("Impulses", 0); }
    public static void SaveImpulses(int amount) { PlayerPrefs.SetInt("Impulses", amount); }
    public static int LoadShields() { return PlayerPrefs.GetInt("Shields", 0); }
    public static void SaveShields(int amount) { PlayerPrefs.SetInt("Shields", amount); }
    public static int LoadFullMultiplys() { return PlayerPrefs.GetInt("FullMultiplys", 0); }
    public static void SaveFullMultiplys(int amount) { PlayerPrefs.SetInt("FullMultiplys", amount); }

    // STORE
    public static bool LoadNoAds() { return GetBool("NoAds", false); }
    public static void SaveNoAds(bool noAds) { SetBool("NoAds", noAds); }
    public static bool LoadCoinsx2() { return GetBool("Coinsx2", false); }
    public static void SaveCoinsx2(bool coinsx2) { SetBool("Coinsx2", coinsx2); }
    public static string LoadPackageToBuy() { return PlayerPrefs.GetString("PackageToBuy", string.Empty); }
    public static void SavePackageToBuy(string productId) { PlayerPrefs.SetString("PackageToBuy", productId); }
    public static bool LoadBuyingBucksFromSaveMe() { return GetBool("BuyingNutsFromSaveMe", false); }
    public static void SaveBuyingBucksFromSaveMe(bool buying) { SetBool("BuyingNutsFromSaveMe", buying); }

    // PURCHASES BY PRICE TYPE
    public static int NumberOfPurchasesOfType(ShopCharacter.PriceType type) { return PlayerPrefs.GetInt("Purchases" + type, 0); }
    /// <summary>
    /// Reads the current count and writes it back plus one.
    /// </summary>
    public static void AddPurchaseOfType(ShopCharacter.PriceType type) { PlayerPrefs.SetInt("Purchases" + type, NumberOfPurchasesOfType(type) + 1); }

    public static int TotalPurchases
    {
        get
        {
            int total = 0;
            // Adds the counts of every PriceType value, so a new enum member is counted without
            // any change here.
            foreach (ShopCharacter.PriceType type in Enum.GetValues(typeof(ShopCharacter.PriceType)))
            {
                total += NumberOfPurchasesOfType(type);
            }
            return total;
        }
    }

    // MISSIONS: done flags and counters per mission index
    public static bool LoadMissionDone(int mission) { return GetBool("MissionDone" + mission, false); }
    public static void SaveMissionDone(int mission, bool done) { SetBool("MissionDone" + mission, done); }
    public static int LoadMissionCount(int mission) { return PlayerPrefs.GetInt("MissionCount" + mission, 0); }
    public static void SaveMissionCount(int mission, int count) { PlayerPrefs.SetInt("MissionCount" + mission, count); }
    public static int LoadTotalMagicBoxes() { return PlayerPrefs.GetInt("TotalMagicBoxes", 0); }
    public static void SaveTotalMagicBoxes(int boxes) { PlayerPrefs.SetInt("TotalMagicBoxes", boxes); }

    /// <summary>
    /// Writes each mission's counter and the total of magic boxes from Missions.instance, which
    /// must already exist. Done flags are saved only through SaveMissionDone, and nothing here
    /// writes to disk.
    /// </summary>
    public static void SaveMissionsAttributes()
    {
        for (int i = 0; i < Missions.instance.missions.Length; i++)
        {
            SaveMissionCount(i, Missions.instance.GetMissionCount(i));
        }
        SaveTotalMagicBoxes(Missions.instance.TotalMagicBoxesObtained);
    }

    // FREE BOX: count, time of the last one and of the last reset (UTC ticks)
    public static int LoadFreeBoxCount() { return PlayerPrefs.GetInt("FreeBoxCount", 0); }
    public static void SaveFreeBoxCount(int count) { PlayerPrefs.SetInt("FreeBoxCount", count); }
    /// <summary>
    /// 0 means no free box has been used yet.
    /// </summary>
    public static long LoadFreeBoxUsedTime() { return GetTicks("FreeBoxUsedTime"); }
    public static void SaveFreeBoxUsedTime() { SetTicksNow("FreeBoxUsedTime"); }
    public static long LoadFreeBoxResetTime() { return GetTicks("FreeBoxResetTime"); }
    public static void SaveFreeBoxResetTime() { SetTicksNow("FreeBoxResetTime"); }

    // CROSS PROMOTION
    public static string LoadNameIconUpCrossPromotion() { return PlayerPrefs.GetString("NameIconUpCrossPromotion", "Moto Race"); }
    public static string LoadUrlIconUpCrossPromotion() { return PlayerPrefs.GetString("UrlIconUpCrossPromotion", "com.example.motorace"); }
    public static string LoadNameIconDownCrossPromotion() { return PlayerPrefs.GetString("NameIconDownCrossPromotion", "City Rush"); }
    public static string LoadUrlIconDownCrossPromotion() { return PlayerPrefs.GetString("UrlIconDownCrossPromotion", "com.example.cityrush"); }

    // SIGN-IN AND LEADERBOARD
    public static bool LoadShowingLeaderboard() { return GetBool("ShowingLeaderboard", false); }
    public static void SaveShowingLeaderboard(bool showing) { SetBool("ShowingLeaderboard", showing); }
    public static bool LoadPlayerConnected() { return GetBool("PlayerConnected", false); }
    public static void SavePlayerConnected(bool connected) { SetBool("PlayerConnected", connected); }
    /// <summary>
    /// The count starts at 0 until something saves it.
    /// </summary>
    public static int LoadPlayerConnectionAttemps() { return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0); }
    public static void SavePlayerConnectionAttemps(int attemps) { PlayerPrefs.SetInt("PlayerConnectionAttemps", attemps); }
}
