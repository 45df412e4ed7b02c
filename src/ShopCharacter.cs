/*
 * Runs the garage showroom and the in-game store. At startup it copies unlock flags, upgrade
 * levels and consumable counts from GameData into the inspector arrays and counters, then shows
 * the selected car and skin under a camera that slowly moves back and forth, with blinking lights.
 * Every purchase branches on PriceType: Coin and Buck prices are paid from GameData balances
 * through AddCoins and AddBills, and a shortfall opens a dialog offering a currency pack.
 * RealMoney items set the buying flag and call the store; unlocks and pack rewards are applied
 * afterwards through UnlockCar, UnlockSkin, BuyPack, BuyPackCoins and BuyPackBills. Consumables
 * are spent by coroutines that wait for the consumables panel and the pause to clear before they
 * decrement the count and trigger the player controller, and free boxes are rationed with tick
 * timestamps kept in GameData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using AlleTro;
using I2.Loc;

public class ShopCharacter : MonoBehaviour
{
    #region Variables

    public const string textPurchased = "DONE!";

    /// <summary>
    /// Instance used for the logging calls (real-money, soft-currency and analytics events). Store
    /// and ad calls go through static members of AlleTro.Bridge instead.
    /// </summary>
    public Bridge bridge;

    /// <summary>
    /// When set, Init drives each car's AnimatorController through Resume, SetPlayerId and
    /// PlayerIdle. Init reads it through the static instance, so the singleton's value is the one
    /// that counts.
    /// </summary>
    public bool charactersWithBones;

    /// <summary>
    /// SelectSkin swaps this material's main texture, so every renderer that shares the material
    /// changes skin at once.
    /// </summary>
    public Material skinsMaterial;
    /// <summary>
    /// The index is the skin id used for GameData keys and store ids. SetNames numbers each
    /// localization term from index + 1, and InitUnlockSkin always unlocks index 0.
    /// </summary>
    public SkinData[] skins;
    /// <summary>
    /// The index is the car id used for GameData keys, store ids and localization terms (index +
    /// 1). Index 0 is always unlocked by InitUnlockPlayer.
    /// </summary>
    public CharacterData[] players;
    /// <summary>
    /// Awake renames this object and disables its ControllerEnemyFollow component.
    /// StartEnemyAnimation activates it and places it 5 units behind in local space.
    /// </summary>
    public GameObject enemyFollow;

    /// <summary>
    /// Holds one price entry per upgrade step. The car's saved level indexes the price of its next
    /// upgrade, and the array length is the highest level that can be bought.
    /// </summary>
    public ItemData[] nitroLevels;
    public ItemData[] magnetLevels;
    public ItemData[] multScoreLevels;
    public ItemData shield;
    /// <summary>
    /// Runtime count of owned shields. AddShields and UseShield write it back to GameData, and
    /// BuyShield and UseBox compare it with the game's consumable cap.
    /// </summary>
    int shieldsOwned = 0;
    public ItemData fullMultiply;
    int fullMultiplysOwned = 0;

    /// <summary>
    /// Price of one mystery box, charged by BuyBox. The contents are rolled separately by UseBox.
    /// </summary>
    public ItemData box;
    public ItemData impulse;
    /// <summary>
    /// Runtime count of owned impulses, kept in step with GameData by AddImpulses and UseImpulse.
    /// </summary>
    private int impulsesOwned = 0;

    /// <summary>
    /// Indexed by absolute mission number (the first mission of the current group plus the offset
    /// passed to BuyMission), not by the offset alone.
    /// </summary>
    public int[] missionPrice;

    /// <summary>
    /// Amount that FreeCoins credits directly when not running on Android or iOS.
    /// </summary>
    public int freeCoins;
    /// <summary>
    /// Number of free boxes allowed before ResetFreeBox sets the saved count back to zero.
    /// </summary>
    public int maxFreeBoxes;
    /// <summary>
    /// Minutes that must pass after the last free box before IsFreeBoxUsableTime returns true.
    /// </summary>
    public int freeBoxWaitPeriod;
    /// <summary>
    /// Hours added to the last reset stamp by GetNextFreeBoxResetTime.
    /// </summary>
    public int freeBoxResetPeriod;
    /// <summary>
    /// Coins granted per pack. Entries pair by position with the four coin product ids in
    /// AskForCoinsPackage and with packIndex in BuyPackCoins, so this array must not have more than
    /// four entries. Its order decides which pack is offered first.
    /// </summary>
    public int[] buyCoinsAmount;
    /// <summary>
    /// Bucks granted per pack. Entries pair by position with the four buck product ids in
    /// AskForBillsPackage and with packIndex in BuyPackBills, so this array needs the same length
    /// limit and order.
    /// </summary>
    public int[] buyBillsAmount;

    /// <summary>
    /// Impulses granted by BuyPackIni. The two fields below give the shields and full multiplies
    /// granted by the same pack.
    /// </summary>
    public int buyPackIniImpulses;
    public int buyPackIniShields;
    public int buyPackIniFullMults;

    public int coinsSocialRw;

    /// <summary>
    /// Coin and Buck are paid from the two GameData balances (coins and bills). RealMoney hands the
    /// purchase to the platform store.
    /// </summary>
    public enum PriceType { Coin, Buck, RealMoney };

    /// <summary>
    /// Result kind returned by UseBox. For Car and Skin, BoxItemInfo.amount carries the index that
    /// was unlocked, not a quantity.
    /// </summary>
    public enum BoxItem { Impulse, Shield, FullMultiply, Coin, Bill, Car, Skin, Superpack_Coins, Superpack_Bills };

    [System.Serializable]
    public class CharacterData
    {
        /// <summary>
        /// Expected to carry Controller and AudioSource components, plus AnimatorController when
        /// charactersWithBones is set. They are fetched with GetComponent throughout.
        /// </summary>
        public GameObject player;
        /// <summary>
        /// SetNames overwrites this at Start with the localized term. With spaces removed and
        /// lowercased, it becomes part of the analytics product ids.
        /// </summary>
        public string name;
        public MeshRenderer skinRenderer;
        /// <summary>
        /// Compared as a float against the integer balances, but cast to int when deducted or
        /// passed to the pack dialog.
        /// </summary>
        public float price;
		[HideInInspector]
		public string priceText;
        public PriceType priceType;
        /// <summary>
        /// Runtime unlock flag. It is rebuilt by InitUnlockPlayer from the per-car saved flag or
        /// the all-cars pack flag, and set or cleared by UnlockCar, RefundCar and the pack methods.
        /// </summary>
        public bool isUnLock;
        /// <summary>
        /// Number of nitro upgrades bought for this car, loaded from GameData. The magnet and
        /// multiplier levels below work the same way with their own price arrays.
        /// </summary>
        public int nitroLevel;
        public int magnetLevel;
        public int multScoreLevel;
        public bool cameraNearer;
        public string achievementId;
    }

    [System.Serializable]
    public class SkinData
    {
        /// <summary>
        /// Texture written to skinsMaterial's _MainTex when this skin is selected.
        /// </summary>
        public Texture skin;
        public string name;
        public float price;
		[HideInInspector]
		public string priceText;
        public PriceType priceType;
        /// <summary>
        /// Runtime unlock flag, rebuilt by InitUnlockSkin from the per-skin saved flag or the
        /// all-skins pack flag.
        /// </summary>
        public bool isUnLock;
        public string achievementId;
    }

    [System.Serializable]
    public class ItemData
    {
        /// <summary>
        /// Integer price deducted as is, with no cast, unlike the float prices of cars and skins.
        /// </summary>
        public int price;
        public PriceType priceType;
    }

    /// <summary>
    /// Returned by UseBox so the caller can show what was granted. The reward is already applied
    /// when this is returned.
    /// </summary>
    public class BoxItemInfo
    {
        public BoxItem item;
        public int amount;
    }

    /// <summary>
    /// Z of the local start position returned by GetIniPlayerPos. X and Y are always zero.
    /// </summary>
    public float startPosZ;

    /// <summary>
    /// Set by StartAnimation and ResetAnimation, cleared by EndAnimation, and reported by
    /// IsAnimation. The enemy flag below works the same way with StartEnemyAnimation and
    /// EndEnemyAnimation.
    /// </summary>
    bool anim = false;
    bool enemyAnim = false;

    /// <summary>
    /// Euler angles given to the camera in Init. CamPos backs the camera off along its resulting
    /// forward vector.
    /// </summary>
    public Vector3 camRot;
    /// <summary>
    /// Starting value of camDesp, a shift along world +z added to the camera position.
    /// </summary>
    public float camDespIni;
    /// <summary>
    /// Starting value of camDist. CamSpring then moves it between camDistMin and camDistMax.
    /// </summary>
    public float camDistIni;
    public float camDistMax;
    public float camDistMin;
    /// <summary>
    /// Fixed world Y of the camera in CamPos, whatever the car's height.
    /// </summary>
    public float camHeight;
    public AnimationClip animacionIni, animacionRace;

    /// <summary>
    /// Current camera distance and forward shift used by CamPos. camDist changes every frame while
    /// camSpring is on.
    /// </summary>
    float camDist;
    float camDesp;
    /// <summary>
    /// Turned off by StartAnimation and ResetAnimation so the camera's animation can take over.
    /// Only Init turns it back on.
    /// </summary>
    bool camSpring = true;
    /// <summary>
    /// Direction of the spring: true moves toward camDistMin, false toward camDistMax.
    /// </summary>
    bool camCloser = false;
    /// <summary>
    /// Time of the last frame in which camDist moved. It measures the 2-second hold at each limit
    /// before the direction flips.
    /// </summary>
    float camUpdateTime = 0f;

    /// <summary>
    /// Selected car. It indexes players for the camera target, the light blinking, upgrades and
    /// GetPlayer, and is loaded from and saved to GameData.
    /// </summary>
    int carIndex = 0;
    int skinIndex = 0;

    Vector3 getMousePos = new Vector3(0, 0, 0);
    string getKeyDir;

    /// <summary>
    /// Blink state for the showroom police and head lights: whether each is on and when it last
    /// toggled. lightsMM gates both in Update.
    /// </summary>
    bool policeLightsOn;
    float policeLightsTime;
    bool headLightsOn;
    float headLightsTime;
    /// <summary>
    /// True in the showroom. StartAnimation clears it, so Update stops blinking the lights once the
    /// run begins.
    /// </summary>
    bool lightsMM = true;

    /// <summary>
    /// Each flag is true while the matching Use coroutine runs. UseShield waits while usingImpulse
    /// is set.
    /// </summary>
    bool usingImpulse = false;
    bool usingShield = false;
    bool usingFullMultiply = false;

    [HideInInspector]
    public bool buying = false;
    public float buyingEnd;

    /// <summary>
    /// Exactly one of these is active. ShowSidewalksBehind and ShowBuildingsBehind swap them, and
    /// Init starts with sidewalks.
    /// </summary>
    public GameObject sidewalksBehind, buildingsBehind;
	/// <summary>
	/// Menu dummy that InitSkinDommy shows and restarts at its Ini state, and DisableSkinDommy
	/// hides.
	/// </summary>
	public GameObject skinMM;
    /// <summary>
    /// Stopped in Awake, posed at their first frame in Init, and played in StartAnimation.
    /// bankPolices follows the same cycle.
    /// </summary>
    public Animation[] bankDoors;
    public Animation[] bankPolices;

    #endregion

    /// <summary>
    /// Assigned in Awake with no check for an earlier object, so other code reaches whichever
    /// object ran Awake last.
    /// </summary>
    public static ShopCharacter instance;

    /// <summary>
    /// Clears saved progress, each kind under its own flag, and writes GameData only: runtime
    /// arrays and counters keep their values until Init reloads them, and SaveToDisk is not called
    /// here. The item, currency, no-ads, coin-doubler and mission resets sit inside the players
    /// loop, so they run once per car and not at all when players is empty.
    /// </summary>
    void ResetData(bool resetSkins, bool resetPlayers, bool resetItems, bool coins, bool noAds, bool coinsx2, bool missions)
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (resetSkins)
            {
                GameData.SaveUnlockSkin(false, i);
            }
        }

        for (int i = 0; i < players.Length; i++)
        {
            if (resetPlayers)
            {
                GameData.SaveUnlockCar(false, i);
            }
            if (resetItems)
            {
                GameData.SaveNitroLevel(0, i);
                GameData.SaveMagnetLevel(0, i);
                GameData.SaveMultScoreLevel(0, i);
                GameData.SaveImpulses(0);
                GameData.SaveShields(0);
                GameData.SaveFullMultiplys(0);
            }
            if (coins)
            {
                GameData.SaveCoin(0);
                GameData.SaveBill(0);
            }
            if (noAds)
            {
                GameData.SaveNoAds(false);
            }
            if (coinsx2)
            {
                GameData.SaveCoinsx2(false);
            }
            if (missions)
            {
                Missions.instance.ResetMissions();
            }
        }
    }

    /// <summary>
    /// Runs before any Start, so the singleton and the stopped animations are ready before Init
    /// runs from Start or from outside.
    /// </summary>
    void Awake()
    {
        instance = this;

        InitEnemyFollow();

        // Stopping here keeps the bank doors and police still until StartAnimation plays them.
        // Init then poses them at their first frame.
        for (int i = 0; i < bankDoors.Length; i++)
        {
            bankDoors[i].Stop();
        }
        for (int i = 0; i < bankPolices.Length; i++)
        {
            bankPolices[i].Stop();
        }

        // Car audio is switched off while the cars sit in the showroom.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].player.GetComponent<AudioSource>().enabled = false;
        }
    }

    /// <summary>
    /// SetNames runs first so the localized names are in place before Init selects cars, and before
    /// any unlock uses the names in analytics strings.
    /// </summary>
    void Start()
    {
        SetNames();
        Init();
    }

    /// <summary>
    /// Builds each term id from the 1-based index, padded to two digits below 10. Index 0 gives
    /// CARS/CAR_01 and index 9 gives CARS/CAR_10.
    /// </summary>
    void SetNames()
    {
        // Only the first registered localization source is read. Sources[0] throws if no source is
        // loaded.
        LanguageSource languageSource = LocalizationManager.Sources[0];
        for (int i = 0; i < players.Length; i++)
        {
            CharacterData d = players[i];
            string idName = "CARS/CAR_";
            if (i + 1 < 10)
            {
                idName += "0" + (i + 1);
            }
            else
            {
                idName += (i + 1);
            }
            // CharacterData is a class, so writing through d changes the element stored in
            // players.
            d.name = languageSource.GetTermTranslation(idName);
        }
        for (int i = 0; i < skins.Length; i++)
        {
            SkinData d = skins[i];
            string idName = "SKINS/SKIN_";
            if (i + 1 < 10)
            {
                idName += "0" + (i + 1);
            }
            else
            {
                idName += (i + 1);
            }
            // Same numbering as the cars: skins[4] reads SKINS/SKIN_05.
            d.name = languageSource.GetTermTranslation(idName);
        }
    }

    /// <summary>
    /// Reloads everything from GameData and puts the showroom back in its starting state. It is
    /// public, so it can run again after a race, and it turns camSpring and lightsMM back on after
    /// StartAnimation has turned them off. Every car is activated, reset and re-read first;
    /// SelectCar then hides all but the saved selection.
    /// </summary>
    public void Init()
    {
        ShowSidewalksBehind();
        // If this runs after Time.time has passed 3, the coroutine skips its wait and enables the
        // particles before StartCoroutine returns.
        StartCoroutine(InitParticles());

        camSpring = true;
        // Loaded before the car loop. CamPos and the light methods index players with it from the
        // next Update onward.
        carIndex = GameData.LoadSelectPlayer();
        policeLightsOn = false;
        policeLightsTime = Time.time;
        headLightsOn = false;
        headLightsTime = Time.time;
        lightsMM = true;
        for (int i = 0; i < players.Length; i++)
        {
            Controller controller = players[i].player.GetComponent<Controller>();
            controller.TurnPoliceLightsOff();
            // Each car's driving Controller stays disabled while it sits in the showroom.
            controller.enabled = false;
            // Every car is activated so its components can be reset here. SelectCar deactivates
            // the unselected ones afterwards.
            players[i].player.SetActive(true);
            if (instance.charactersWithBones)
            {
                players[i].player.GetComponent<AnimatorController>().Resume();
                players[i].player.GetComponent<AnimatorController>().SetPlayerId(i);
                players[i].player.GetComponent<AnimatorController>().PlayerIdle();
            }
            InitPlayerPos(i);
            InitSkinDommy();
            InitUnlockPlayer(i);
            InitNitro(i);
            InitMagnet(i);
            InitMultScore(i);
            // These three loads sit inside the car loop and repeat once per car. Each only copies
            // a saved count, so the result is the same as loading once.
            InitShield();
            InitFullMultiply();
            InitImpulse();
        }

        SelectCar(carIndex);

        skinIndex = GameData.LoadSelectSkin();
        for (int i = 0; i < skins.Length; i++)
        {
            InitUnlockSkin(i);
        }
        SelectSkin(skinIndex);

        // The spring restarts from the initial distance. With camCloser left as it was, it moves
        // toward whichever limit it was heading for.
        camDist = camDistIni;
        camDesp = camDespIni;
        CameraFollow.instace.transform.localRotation = Quaternion.Euler(camRot.x, camRot.y, camRot.z);
        // Position is set after the rotation because CamPos backs off along the camera's new
        // forward vector.
        CameraFollow.instace.transform.localPosition = CamPos(CameraFollow.instace.transform.forward);

        // Rewind, Play, Sample, then Stop evaluates the first frame once and leaves each animation
        // stopped in that pose.
        for (int i = 0; i < bankDoors.Length; i++)
        {
            bankDoors[i].Rewind();
            bankDoors[i].Play();
            bankDoors[i].Sample();
            bankDoors[i].Stop();
        }
        for (int i = 0; i < bankPolices.Length; i++)
        {
            bankPolices[i].Rewind();
            bankPolices[i].Play();
            bankPolices[i].Sample();
            bankPolices[i].Stop();
        }
    }

    public void InitPlayersPos()
    {
        for (int i = 0; i < players.Length; i++)
        {
            InitPlayerPos(i);
        }
    }

    /// <summary>
    /// Puts car i at the start position (0, 0, startPosZ) with zero rotation, in the parent's local
    /// space.
    /// </summary>
    void InitPlayerPos(int i)
    {
        players[i].player.transform.localPosition = GetIniPlayerPos();
        players[i].player.transform.localRotation = GetIniPlayerRot();
    }

    /// <summary>
    /// Activates the menu dummy and restarts its Animator at the Ini state.
    /// </summary>
    public void InitSkinDommy()
    {
		skinMM.SetActive(true);
		skinMM.GetComponent<Animator>().Play("Ini");
    }

    public void DisableSkinDommy()
    {
		skinMM.SetActive(false);
	}

    /// <summary>
    /// Moves every car onto the shop pedestal, including the inactive ones. InitPlayersPos moves
    /// them back.
    /// </summary>
    public void ShopPlayersPos()
    {
        for (int i = 0; i < players.Length; i++)
        {
            ShopPlayerPos(i);
        }
    }

    /// <summary>
    /// The pedestal pose is in world space but is written to localPosition and localRotation, so it
    /// lines up only when the car's parent has an identity transform.
    /// </summary>
    void ShopPlayerPos(int i)
    {
        players[i].player.transform.localPosition = GetShopPlayerPos();
        players[i].player.transform.localRotation = GetShopPlayerRot();
    }

    /// <summary>
    /// Skin 0 is forced unlocked and saved to disk on every Init. Any other skin unlocks if its own
    /// saved flag or the all-skins pack flag is set.
    /// </summary>
    void InitUnlockSkin(int nskin)
    {
        if (nskin == 0)
        {
            skins[nskin].isUnLock = true;
            GameData.SaveUnlockSkin(true, nskin);
            GameData.SaveToDisk();
        }
        else
        {
            skins[nskin].isUnLock = GameData.LoadUnlockSkin(nskin) || GameData.LoadUnlockAllSkins();
        }
    }

    /// <summary>
    /// Car 0 is forced unlocked and saved to disk on every Init. Any other car unlocks if its own
    /// saved flag or the all-cars pack flag is set.
    /// </summary>
    void InitUnlockPlayer(int nplayer)
    {
        if (nplayer == 0)
        {
            players[nplayer].isUnLock = true;
            GameData.SaveUnlockCar(true, nplayer);
            GameData.SaveToDisk();
        }
        else
        {
            players[nplayer].isUnLock = GameData.LoadUnlockCar(nplayer) || GameData.LoadUnlockAllCars();
        }
    }

    void InitNitro(int nplayer)
    {
        // This loaded level is the runtime copy compared against nitroLevels.Length in
        // UpgradeNitro. The magnet and multiplier loads below work the same way.
        players[nplayer].nitroLevel = GameData.LoadNitroLevel(nplayer);
    }

    void InitMagnet(int nplayer)
    {
        players[nplayer].magnetLevel = GameData.LoadMagnetLevel(nplayer);
    }

    void InitMultScore(int nplayer)
    {
        players[nplayer].multScoreLevel = GameData.LoadMultScoreLevel(nplayer);
    }

    void InitShield()
    {
        shieldsOwned = GameData.LoadShields();
    }

    void InitFullMultiply()
    {
        fullMultiplysOwned = GameData.LoadFullMultiplys();
    }

    void InitImpulse()
    {
        impulsesOwned = GameData.LoadImpulses();
    }
	
    /// <summary>
    /// Holds the bill, road and dust particles back until Time.time reaches 3 seconds. Time.time
    /// does not advance while the time scale is zero, so a pause lengthens the wait.
    /// StartAnimation's StopAllCoroutines cancels this if the run starts first.
    /// </summary>
    IEnumerator InitParticles()
    {
        while (Time.time < 3f)
		{
            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }
        }
        // Bill particles sit 2.5 units behind the camera on z. Update keeps tracking the camera's
        // z every frame.
        GameController.Instance.billParticles.SetActive(true);
        GameController.Instance.billParticles.transform.position = new Vector3(
            GameController.Instance.billParticles.transform.position.x,
            GameController.Instance.billParticles.transform.position.y,
            CameraFollow.instace.transform.position.z - 2.5f);
        GameController.Instance.roadParticles.SetActive(true);
        GameController.Instance.dustParticles.SetActive(true);
        GameController.Instance.dustParticles.transform.position = new Vector3(
            GameController.Instance.dustParticles.transform.position.x,
            GameController.Instance.dustParticles.transform.position.y,
            CameraFollow.instace.transform.position.z);
    }

    public Vector3 GetIniPlayerPos()
    {
        return new Vector3(0f, 0f, startPosZ);
    }

    public Quaternion GetIniPlayerRot()
    {
        return Quaternion.Euler(0, 0f, 0f);
    }

    /// <summary>
    /// Puts the car 0.2 units forward and 0.2 units up from the pedestal, along the pedestal's own
    /// axes.
    /// </summary>
    public Vector3 GetShopPlayerPos()
    {
        return GUIController.instance.pedestal3D.transform.position +
            GUIController.instance.pedestal3D.transform.forward * 0.2f +
            GUIController.instance.pedestal3D.transform.up * 0.2f;
    }

    public Quaternion GetShopPlayerRot()
    {
        return GUIController.instance.pedestal3D.transform.rotation;
    }

	#region Cam Spring

	/// <summary>
	/// Runs every frame: the camera spring, the light blinking while lightsMM is set, and the
	/// particles following the camera's z.
	/// </summary>
	void Update () 
	{
        CamSpring();

        if (lightsMM)
        {
            PlayerPoliceLights();
            PlayerHeadLights();
        }

        GameController.Instance.billParticles.transform.position = new Vector3(
            GameController.Instance.billParticles.transform.position.x,
            GameController.Instance.billParticles.transform.position.y,
            CameraFollow.instace.transform.position.z - 2.5f);
        GameController.Instance.dustParticles.transform.position = new Vector3(
            GameController.Instance.dustParticles.transform.position.x,
            GameController.Instance.dustParticles.transform.position.y,
            CameraFollow.instace.transform.position.z);
    }


	/// <summary>
	/// Moves camDist a fixed step each frame, not scaled by frame time, between camDistMin and
	/// camDistMax. It holds for 2 seconds at each limit and then reverses. With pixelSize 0.5 the
	/// step is 0.001, so going from a minimum of 3 to a maximum of 4 takes about 1000 frames. The
	/// last step can pass a limit by up to one step before the check stops it.
	/// </summary>
	void CamSpring()
	{
        if (camSpring)
        {
            // The step is inversely proportional to the device's pixelSize, so a larger pixelSize
            // gives a slower drift.
            float incSpeed = 0.0005f / GUIResolution.instance.GetDevice().pixelSize;
            float waitTime = 2f;

            if (camCloser)
            {
                if (camDist > camDistMin)
                {
                    camDist -= incSpeed;
                    // Refreshed on every moving frame, so the 2-second hold is measured from the
                    // frame that first reached the limit.
                    camUpdateTime = Time.time;
                }
                else
                {
                    if (Time.time - camUpdateTime > waitTime)
                    {
                        camCloser = false;
                    }
                }
            }
            else
            {
                if (camDist < camDistMax)
                {
                    camDist += incSpeed;
                    camUpdateTime = Time.time;
                }
                else
                {
                    if (Time.time - camUpdateTime > waitTime)
                    {
                        camCloser = true;
                    }
                }
            }

            // Written to world position, while Init writes the same value to localPosition.
            CameraFollow.instace.transform.position = CamPos(CameraFollow.instace.transform.forward);
        }
    }

    /// <summary>
    /// Starts at the car's x and z at height camHeight, backs off camDist along the camera's
    /// forward vector, then shifts camDesp along world +z. Example: car at (2, 0, 10), forward (0,
    /// -0.5, 0.866), camDist 4, camHeight 3, camDesp 1 gives (2, 5, 7.536).
    /// </summary>
    Vector3 CamPos(Vector3 camForward)
    {
        return new Vector3(
            players[carIndex].player.transform.position.x,
            camHeight,
            players[carIndex].player.transform.position.z) - camForward * camDist + Vector3.forward * camDesp;
    }

    #endregion Cam Spring

    /// <summary>
    /// Returns true for an empty players array. The three other "all" checks below share this
    /// behavior.
    /// </summary>
    public bool AllPlayersUnlocked()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (!IsPlayerUnlocked(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Skips RealMoney cars, so it is true once every car that can be earned in game is unlocked.
    /// UseBox relies on it to keep its random car pick from looping forever.
    /// </summary>
    public bool AllNonRealMoneyPlayerUnlocked()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].priceType != PriceType.RealMoney)
            {
                if (IsPlayerUnlocked(i) == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool AllSkinsUnlocked()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (!IsSkinUnlocked(i))
            {
                return false;
            }
        }
        return true;
    }

    public bool AllNonRealMoneySkinsUnlocked()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if(skins[i].priceType != PriceType.RealMoney)
            {
                if (IsSkinUnlocked(i) == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsCurrentPlayerUnlocked()
    {
        return IsPlayerUnlocked(carIndex);
    }

    public bool IsCurrentSkinUnlocked()
    {
        return IsSkinUnlocked(skinIndex);
    }

    /// <summary>
    /// No bounds check: an index outside players throws.
    /// </summary>
    public bool IsPlayerUnlocked(int index)
    {
        return players[index].isUnLock;
    }

    public bool IsSkinUnlocked(int index)
    {
        return skins[index].isUnLock;
    }

    /// <summary>
    /// This start to buy the character but it could be called after we return from buying event
    /// </summary>
    public void BuyCar(int index)
    {
        // An owned car is just selected and saved as the selection. Nothing is charged and no
        // purchase is logged.
        if (players[index].isUnLock)
        {
            carIndex = index;
            GameData.SaveSelectPlayer(carIndex);
            GUIController.instance.ShowCarPrices();
            SelectCar(carIndex);
            return;
        }

        // The float price is compared with the coin balance and cast to int when deducted. The
        // same cast sets the target for the pack dialog when the balance falls short.
        if (players[index].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= players[index].price)
            {
                AddCoins(-(int)players[index].price);
                UnlockCar(index, true);
            }
            else
            {
                AskForCoinsPackage((int)players[index].price);
            }
        }
        else if (players[index].priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= players[index].price)
            {
                AddBills(-(int)players[index].price);
                UnlockCar(index, true);
            }
            else
            {
                AskForBillsPackage((int)players[index].price);
            }
        }
        else if (players[index].priceType == PriceType.RealMoney)
        {
            // Nothing is unlocked here. The car stays locked until UnlockCar runs for it.
            buying = true;
            AlleTro.Bridge.buyProduct(AppEventHandler.GetPlayerId(index));
        }
    }

    /// <summary>
    /// This start to buy the skin but it could be called after we return from buying event
    /// </summary>
    public void BuySkin(int index)
    {
        // An owned skin is just selected and saved. The three price branches below follow the same
        // rules as BuyCar.
        if (skins[index].isUnLock)
        {
            skinIndex = index;
            GameData.SaveSelectSkin(skinIndex);
            GUIController.instance.ShowSkinPrices();
            SelectSkin(skinIndex);
            return;
        }

        if (skins[index].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= skins[index].price)
            {
                AddCoins(-(int)skins[index].price);
                UnlockSkin(index, true);
            }
            else
            {
                AskForCoinsPackage((int)skins[index].price);
            }
        }
        else if (skins[index].priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= skins[index].price)
            {
                AddBills(-(int)skins[index].price);
                UnlockSkin(index, true);
            }
            else
            {
                AskForBillsPackage((int)skins[index].price);
            }
        }
        else if (skins[index].priceType == PriceType.RealMoney)
        {
            // Nothing is unlocked here. The skin stays locked until UnlockSkin runs for it.
            buying = true;
            AlleTro.Bridge.buyProduct(AppEventHandler.GetSkinId(index));
        }
    }

    /// <summary>
    /// Indexes outside players are ignored. Otherwise the chosen car is the only active one.
    /// </summary>
    public void SelectCar(int index)
    {
        if (index < 0 || index >= players.Length)
        {
            return;
        }

        for (int i = 0; i < players.Length; i++)
        {
            if (i == index)
            {
                players[i].player.SetActive(true);
            }
            else
            {
                players[i].player.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Indexes outside skins are ignored. The loop writes the same texture each pass, so the
    /// material ends with skins[index].skin.
    /// </summary>
    public void SelectSkin(int index)
    {
        if (index < 0 || index >= skins.Length)
        {
            return;
        }

        for (int i = 0; i < skins.Length; i++)
        {
            skinsMaterial.SetTexture("_MainTex", skins[index].skin);
        }
    }

    /// <summary>
    /// Records that the car came from a box, then runs the normal unlock with autoselect. The box
    /// prize becomes the selected car and is counted as a soft-currency purchase.
    /// </summary>
    public void UnlockCarBox(int index)
    {
        GameData.SaveUnlockCarBox(true, index);
        UnlockCar(index, true);
    }

    public void UnlockSkinBox(int index)
    {
        GameData.SaveUnlockSkinBox(true, index);
        UnlockSkin(index, true);
    }

    /// <summary>
    /// Sets the runtime and saved unlock flags, optionally selects the car, and logs. Only the
    /// soft-currency branch calls SaveToDisk here.
    /// </summary>
    public void UnlockCar(int index, bool autoselect)
    {
        players[index].isUnLock = true;
        GameData.SaveUnlockCar(true, index);
        if (autoselect)
        {
            carIndex = index;
            GameData.SaveSelectPlayer(carIndex);
            GUIController.instance.ShowCarPrices();
            SelectCar(carIndex);
        }
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);

        if (players[index].priceType == PriceType.RealMoney)
        {
            // Example: index 2 named "Big Truck" is logged as 3_Car_bigtruck, together with the
            // store price text.
            bridge.logRealMoneyPurchase((index + 1) + "_Car_" + players[index].name.Replace(" ", string.Empty).ToLower(), 1, "Players_Car", players[index].priceText);
        }
        else
        {
            // Example: a 5000-coin car at index 2 logs pur_3_Car_bigtruck with Coin_5000. The
            // third value is the total purchases and this type's count before this purchase,
            // because AddPurchaseOfType runs afterwards.
            bridge.logSoftCurrencyPurchase("pur_" + (index + 1) + "_Car_" + players[index].name.Replace(" ", string.Empty).ToLower(), players[index].priceType.ToString() + "_" + players[index].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(players[index].priceType));
            GameData.AddPurchaseOfType(players[index].priceType);
            GameData.SaveToDisk();
        }
    }

    /// <summary>
    /// Same flow as UnlockCar for skins. The skin is optionally selected, which swaps the shared
    /// material texture.
    /// </summary>
    public void UnlockSkin(int index, bool autoselect)
    {
        skins[index].isUnLock = true;
        GameData.SaveUnlockSkin(true, index);
        if (autoselect)
        {
            skinIndex = index;
            GameData.SaveSelectSkin(skinIndex);
            GUIController.instance.ShowSkinPrices();
            SelectSkin(skinIndex);
        }
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);

        if (skins[index].priceType == PriceType.RealMoney)
        {
            string productName = skins[index].name.Replace(" ", string.Empty).ToLower();
            // Example: skin index 4 named "Gold Stripe" is logged as 5_Skin_goldstripe.
            bridge.logRealMoneyPurchase((index + 1) + "_Skin_" + productName, 1, "Players_Skin", skins[index].priceText);
        }
        else
        {
            bridge.logSoftCurrencyPurchase("pur_" + (index + 1) + "_Skin_" + skins[index].name.Replace(" ", string.Empty).ToLower(), skins[index].priceType.ToString() + "_" + skins[index].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(skins[index].priceType));
            GameData.AddPurchaseOfType(skins[index].priceType);
            GameData.SaveToDisk();
        }
    }

    /// <summary>
    /// Clears only the per-car flag. carIndex and the saved selection are left unchanged. With the
    /// all-cars pack flag still saved, the next Init unlocks the car again.
    /// </summary>
    public void RefundCar(int index)
    {
        players[index].isUnLock = false;
        GameData.SaveUnlockCar(false, index);
        GameData.SaveToDisk();
    }

    /// <summary>
    /// Clears only the per-skin flag. skinIndex and the saved selection are left unchanged.
    /// </summary>
    public void RefundSkin(int index)
    {
        skins[index].isUnLock = false;
        GameData.SaveUnlockSkin(false, index);
        GameData.SaveToDisk();
    }

    public void BuyMission(int nMission)
    {
        // Example: if the current group starts at mission 6 and nMission is 2, mission 8 is
        // priced, marked done and logged as pur_SkipMission_9.
        int mission = Missions.instance.GetFirstMissionInGroup() + nMission;
        if (GameData.LoadCoin() >= missionPrice[mission])
        {
            AddCoins(-missionPrice[mission]);
            GameData.SaveMissionDone(mission, true);
            GUIController.instance.UpdateMissions();
            SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
            bridge.logSoftCurrencyPurchase("pur_SkipMission_" + (mission + 1), "Coin_" + missionPrice[mission], GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Coin));
            GameData.AddPurchaseOfType(PriceType.Coin);
            GameData.SaveToDisk();
        }
        else
        {
            AskForCoinsPackage(missionPrice[mission]);
        }
    }

    /// <summary>
    /// Walks the packs in array order and offers the first one that, added to the current balance,
    /// reaches the price. If none does, no dialog appears. When the store is loaded and connected,
    /// it shows a confirm dialog with the shortfall, the pack size and the localized price, and
    /// saves that pack id for OnBuyMoreCoinsDialogComplete. Otherwise it starts loading the store
    /// and shows an info dialog.
    /// </summary>
    void AskForCoinsPackage(int price)
    {
        // The shortfall shown to the player. For example, a price of 1000 with 300 coins owned
        // gives 700.
        int coinsMissing = price - GameData.LoadCoin();
        // Positions pair with buyCoinsAmount, so entry i there must be the coins in product i
        // here.
        string[] productNames = new string[] {  AppEventHandler.StackOfCoinsId, AppEventHandler.PileOfCoinsId, AppEventHandler.VaultOfCoinsId, AppEventHandler.SafeOfCoinsId }; 
        for (int i = 0; i < buyCoinsAmount.Length; i++)
        {
            // Example: price 1000, 300 coins owned, packs of 500 and 2000. 300 + 500 falls short
            // and 300 + 2000 covers it, so the second pack is offered.
            if (GameData.LoadCoin() + buyCoinsAmount[i] >= price)
            {
                if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
                {
                    Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_03"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_04") + coinsMissing.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_05") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_06") + buyCoinsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_07") + AlleTro.Bridge.getProductLocalizedPrice(productNames[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_08"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
                    // Saved to GameData, so the dialog callback buys whichever pack was offered
                    // last.
                    GameData.SavePackageToBuy(productNames[i]);
                    d.OnComplete += OnBuyMoreCoinsDialogComplete;
                    break;
                }
                else
                {
                    // The break means a failed store check shows one info dialog and never tries
                    // the larger packs.
                    AlleTro.Bridge.loadStore();
                    Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_15"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_16") + coinsMissing.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_17") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_18"));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same flow as AskForCoinsPackage, using bills, the bucks product ids and their own dialog
    /// texts. The shared callback works for both because it buys whatever id was saved.
    /// </summary>
    void AskForBillsPackage(int price)
    {
        int billsMissing = price - GameData.LoadBill();
        string[] productNames = new string[] { AppEventHandler.BunchOfBucksId, AppEventHandler.HeapOfBucksId, AppEventHandler.CrateOfBucksId, AppEventHandler.SafeOfBucksId }; 
        for (int i = 0; i < buyBillsAmount.Length; i++)
        {
            if (GameData.LoadBill() + buyBillsAmount[i] >= price)
            {
                if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
                {
                    Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + billsMissing.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + buyBillsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + AlleTro.Bridge.getProductLocalizedPrice(productNames[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
                    GameData.SavePackageToBuy(productNames[i]);
                    d.OnComplete += OnBuyMoreCoinsDialogComplete;
                    break;
                }
                else
                {
                    AlleTro.Bridge.loadStore();
                    Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + billsMissing.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A true result confirms the purchase. The id is read back from GameData rather than captured
    /// when the dialog was created.
    /// </summary>
    void OnBuyMoreCoinsDialogComplete(bool result)
    {
        if (result)
        {
            instance.buying = true;
            AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());
        }
    }

    /// <summary>
    /// The saved level picks the price and is clamped to the last entry, so a maxed car still
    /// indexes a valid price. The runtime level must be below the array length for the purchase to
    /// go through. Example: with 5 levels and a saved level of 5, the price is entry 4, the runtime
    /// check 5 &lt; 5 fails and the method returns false. RealMoney-priced levels fall through to
    /// false.
    /// </summary>
    public bool UpgradeNitro()
    {
        int upLevel = GameData.LoadNitroLevel(carIndex);
        if (upLevel >= nitroLevels.Length)
        {
            upLevel = nitroLevels.Length - 1;
        }
        if (nitroLevels[upLevel].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= nitroLevels[upLevel].price)
            {
                if (players[carIndex].nitroLevel < nitroLevels.Length)
                {
                    AddCoins(-nitroLevels[upLevel].price);
                    // The runtime level is incremented first and then saved, so GameData and
                    // players stay equal after a purchase.
                    players[carIndex].nitroLevel++;
                    GameData.SaveNitroLevel(players[carIndex].nitroLevel, carIndex);
                    // Refreshes the shop's upgrade prices, which now read the next level's entry.
                    GUIController.instance.SetUpgradeItemsCost();
                    // Logged with the price of the level that was just bought, before the purchase
                    // counter is incremented.
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_nitro_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), nitroLevels[upLevel].priceType.ToString() + "_" + nitroLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(nitroLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(nitroLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForCoinsPackage(nitroLevels[upLevel].price);
            }
        }
        else if (nitroLevels[upLevel].priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= nitroLevels[upLevel].price)
            {
                if (players[carIndex].nitroLevel < nitroLevels.Length)
                {
                    AddBills(-nitroLevels[upLevel].price);
                    players[carIndex].nitroLevel++;
                    GameData.SaveNitroLevel(players[carIndex].nitroLevel, carIndex);
                    GUIController.instance.SetUpgradeItemsCost();
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_nitro_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), nitroLevels[upLevel].priceType.ToString() + "_" + nitroLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(nitroLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(nitroLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForBillsPackage(nitroLevels[upLevel].price);
            }
        }
        return false;
    }

    /// <summary>
    /// Same flow as UpgradeNitro, using magnetLevels and the magnet level.
    /// </summary>
    public bool UpgradeMagnet()
    {
        int upLevel = GameData.LoadMagnetLevel(carIndex);
        if (upLevel >= magnetLevels.Length)
        {
            upLevel = magnetLevels.Length - 1;
        }
        if (magnetLevels[upLevel].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= magnetLevels[upLevel].price)
            {
                if (players[carIndex].magnetLevel < magnetLevels.Length)
                {
                    AddCoins(-magnetLevels[upLevel].price);
                    players[carIndex].magnetLevel++;
                    GameData.SaveMagnetLevel(players[carIndex].magnetLevel, carIndex);
                    GUIController.instance.SetUpgradeItemsCost();
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_magnet_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), magnetLevels[upLevel].priceType.ToString() + "_" + magnetLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(magnetLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(magnetLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForCoinsPackage(magnetLevels[upLevel].price);
            }
        }
        else if (magnetLevels[upLevel].priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= magnetLevels[upLevel].price)
            {
                if (players[carIndex].magnetLevel < magnetLevels.Length)
                {
                    AddBills(-magnetLevels[upLevel].price);
                    players[carIndex].magnetLevel++;
                    GameData.SaveMagnetLevel(players[carIndex].magnetLevel, carIndex);
                    GUIController.instance.SetUpgradeItemsCost();
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_magnet_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), magnetLevels[upLevel].priceType.ToString() + "_" + magnetLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(magnetLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(magnetLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForBillsPackage(magnetLevels[upLevel].price);
            }
        }
        return false;
    }

    /// <summary>
    /// Same flow as UpgradeNitro, using multScoreLevels and the score multiplier level.
    /// </summary>
    public bool UpgradeMultScore()
    {
        int upLevel = GameData.LoadMultScoreLevel(carIndex);
        if (upLevel >= multScoreLevels.Length)
        {
            upLevel = multScoreLevels.Length - 1;
        }
        if (multScoreLevels[upLevel].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= multScoreLevels[upLevel].price)
            {
                if (players[carIndex].multScoreLevel < multScoreLevels.Length)
                {
                    AddCoins(-multScoreLevels[upLevel].price);
                    players[carIndex].multScoreLevel++;
                    GameData.SaveMultScoreLevel(players[carIndex].multScoreLevel, carIndex);
                    GUIController.instance.SetUpgradeItemsCost();
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_multiplier_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), multScoreLevels[upLevel].priceType.ToString() + "_" + multScoreLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(multScoreLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(multScoreLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForCoinsPackage(multScoreLevels[upLevel].price);
            }
        }
        else if (multScoreLevels[upLevel].priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= multScoreLevels[upLevel].price)
            {
                if (players[carIndex].multScoreLevel < multScoreLevels.Length)
                {
                    AddBills(-multScoreLevels[upLevel].price);
                    players[carIndex].multScoreLevel++;
                    GameData.SaveMultScoreLevel(players[carIndex].multScoreLevel, carIndex);
                    GUIController.instance.SetUpgradeItemsCost();
                    bridge.logSoftCurrencyPurchase("pur_Upgrade_multiplier_" + players[carIndex].name.Replace(" ", string.Empty).ToLower(), multScoreLevels[upLevel].priceType.ToString() + "_" + multScoreLevels[upLevel].price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(multScoreLevels[upLevel].priceType));
                    GameData.AddPurchaseOfType(multScoreLevels[upLevel].priceType);
                    GameData.SaveToDisk();
                    return true;
                }
            }
            else
            {
                AskForBillsPackage(multScoreLevels[upLevel].price);
            }
        }
        return false;
    }

    /// <summary>
    /// Only charges for and logs the box. A true result tells the caller to open it with UseBox.
    /// </summary>
    public bool BuyBox()
    {
        if (box.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= box.price)
            {
                AddCoins(-box.price);
                bridge.logSoftCurrencyPurchase("pur_MisterySafe", "Coins_" + box.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Coin));
                GameData.AddPurchaseOfType(PriceType.Coin);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForCoinsPackage(box.price);
            }
        }
        else if (box.priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= box.price)
            {
                AddBills(-box.price);
                bridge.logSoftCurrencyPurchase("pur_MisterySafe", "Bucks_" + box.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Buck));
                GameData.AddPurchaseOfType(PriceType.Buck);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForBillsPackage(box.price);
            }
        }
        return false;
    }

    public BoxItemInfo UseBox()
    {
        // Counts the box toward the magic-box mission only while that mission key is active.
        if (Missions.instance.IsMissionKeyActive("USE_MAGIC_BOX"))
        {
            Missions.Instance.OnPlayerGetsMagicBox();
            GameData.SaveTotalMagicBoxes(Missions.Instance.TotalMagicBoxesObtained);
            GameData.SaveToDisk();
        }
        BoxItemInfo itemInfo = new BoxItemInfo();
        // The float overload includes both ends, so rand falls between 0 and 101. Values of 99.75
        // and above reach the final bills superpack branch.
        float rand = UnityEngine.Random.Range(0f, 101f);
        // The int overload excludes the maximum, so rand2 is 0 to 99 and sets the quantity
        // ladder's odds.
        int rand2 = UnityEngine.Random.Range(0, 100);

        // Each consumable band applies only while that item is below the game's cap. Otherwise the
        // roll falls through to the next band. Example: rand 30 with shields at the cap fails here
        // and, since 30 < 40, grants impulses.
        if (rand < 25.0f && shieldsOwned < GameController.Instance.consumibleItemsMax)
        {
            //BOX: SHIELDS
            itemInfo.item = BoxItem.Shield;
            // Quantity odds: 0–44 gives 1 (45%), 45–69 gives 2 (25%), 70–84 gives 3 (15%), 85–94
            // gives 4 (10%), 95–99 gives 5 (5%).
            if (rand2 < 45)
            {
                itemInfo.amount = 1;
            }
            else if (rand2 < 70)
            {
                itemInfo.amount = 2;
            }
            else if (rand2 < 85)
            {
                itemInfo.amount = 3;
            }
            else if (rand2 < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            // Only the owned count was checked against the cap, so the amount added here can take
            // the total above it.
            AddShields(itemInfo.amount);
        }
        else if (rand < 40.0f && impulsesOwned < GameController.Instance.consumibleItemsMax)
        {
            //BOX: IMPULSES
            itemInfo.item = BoxItem.Impulse;
            if (rand2 < 45)
            {
                itemInfo.amount = 1;
            }
            else if (rand2 < 70)
            {
                itemInfo.amount = 2;
            }
            else if (rand2 < 85)
            {
                itemInfo.amount = 3;
            }
            else if (rand2 < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            AddImpulses(itemInfo.amount);
        }
        else if (rand < 55.0f && fullMultiplysOwned < GameController.Instance.consumibleItemsMax)
        {
            //BOX: MULTIPLYS
            itemInfo.item = BoxItem.FullMultiply;
            if (rand2 < 45)
            {
                itemInfo.amount = 1;
            }
            else if (rand2 < 70)
            {
                itemInfo.amount = 2;
            }
            else if (rand2 < 85)
            {
                itemInfo.amount = 3;
            }
            else if (rand2 < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            AddFullMultiplys(itemInfo.amount);
        }
        else if (rand < 92.5)
        {
            //BOX: COINS
            itemInfo.item = BoxItem.Coin;
            if (rand2 < 45)
            {
                itemInfo.amount = 200;
            }
            else if (rand2 < 70)
            {
                itemInfo.amount = 500;
            }
            else if (rand2 < 85)
            {
                itemInfo.amount = 1000;
            }
            else if (rand2 < 95)
            {
                itemInfo.amount = 2500;
            }
            else
            {
                itemInfo.amount = 5000;
            }

            AddCoins(itemInfo.amount);
        }
        else if (rand < 97.5)
        {
            //BOX: BILLS
            itemInfo.item = BoxItem.Bill;
            if (rand2 < 45)
            {
                itemInfo.amount = 1;
            }
            else if (rand2 < 70)
            {
                itemInfo.amount = 3;
            }
            else if (rand2 < 85)
            {
                itemInfo.amount = 5;
            }
            else if (rand2 < 95)
            {
                itemInfo.amount = 7;
            }
            else
            {
                itemInfo.amount = 10;
            }

            AddBills(itemInfo.amount);
        }
        else if (rand < 98.5 && !AllNonRealMoneyPlayerUnlocked())
        {
            //BOX: CAR if we have at least one non REAL MONEY car locked
            itemInfo.item = BoxItem.Car;
            int car = 0;
            // Draws random indexes until it finds a locked car that is not RealMoney. The guard
            // above ensures such a car exists, so the loop ends.
            do
            {
                car = UnityEngine.Random.Range(0, players.Length);
            } while (players[car].priceType == PriceType.RealMoney || IsPlayerUnlocked(car));

            // Unlocks with autoselect, so the prize car becomes the selected car right away.
            UnlockCarBox(car);

            itemInfo.amount = car;
        }
        else if (rand < 99.5 && !AllNonRealMoneySkinsUnlocked())
        {
            //BOX: SKIN if we have at least one non REAL MONEY skin locked
            itemInfo.item = BoxItem.Skin;
            int skin = 0;
            do
            {
                skin = UnityEngine.Random.Range(0, skins.Length);
            } while (skins[skin].priceType == PriceType.RealMoney || IsSkinUnlocked(skin));

            UnlockSkinBox(skin);

            itemInfo.amount = skin;
        }
        else if (rand < 99.75f)
        {
            //BOX: SUPERPACK OF COINS (50000)
            itemInfo.item = BoxItem.Superpack_Coins;
            itemInfo.amount = 50000;

            AddCoins(itemInfo.amount);
        }
        else
        {
            //BOX: SUPERPACK OF BILLS (100)
            itemInfo.item = BoxItem.Superpack_Bills;
            itemInfo.amount = 100;

            AddBills(itemInfo.amount);
        }

        return itemInfo;
    }

    /// <summary>
    /// At the cap it returns false without deducting anything or opening a pack dialog. A true
    /// result means one impulse was bought and saved.
    /// </summary>
    public bool BuyImpulse()
    {
        if (impulsesOwned >= GameController.Instance.consumibleItemsMax)
        {
            return false;
        }
        if (impulse.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= impulse.price)
            {
                AddCoins(-impulse.price);
                AddImpulses(1);
                bridge.logSoftCurrencyPurchase("pur_Item_SpeedBoost", "Coins_" + impulse.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Coin));
                GameData.AddPurchaseOfType(PriceType.Coin);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForCoinsPackage(impulse.price);
            }
        }
        else if (impulse.priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= impulse.price)
            {
                AddBills(-impulse.price);
                AddImpulses(1);
                bridge.logSoftCurrencyPurchase("pur_Item_SpeedBoost", "Bucks_" + impulse.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Buck));
                GameData.AddPurchaseOfType(PriceType.Buck);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForBillsPackage(impulse.price);
            }
        }
        return false;
    }

    /// <summary>
    /// Adds to the runtime count, persists it and refreshes the HUD. A negative amount lowers the
    /// count.
    /// </summary>
    public void AddImpulses(int amount)
    {
        impulsesOwned += amount;
        GameData.SaveImpulses(impulsesOwned);
        GameData.SaveToDisk();
        GUIController.instance.SetImpulseAmount(impulsesOwned);
    }

    /// <summary>
    /// Keeps usingImpulse set for its whole run. When an impulse is owned, it waits while the
    /// consumables panel is open or the game is paused, then spends one and fires the player's
    /// impulse. The extra yield at the end keeps the flag set for one more frame, so a UseShield
    /// waiting on IsUsingImpulse starts at least a frame later.
    /// </summary>
    public IEnumerator UseImpulse()
    {
        usingImpulse = true;
        if (instance.GetImpulsesOwned() > 0)
        {
            while (GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause)
            {
                if (Time.timeScale == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    yield return 0;
                }
            }
            // Logs the count before the decrement, so the last impulse reports Owned: 1.
            bridge.logEventGoogleAnalytics("Item Used", "Impulse", "Owned: " + (impulsesOwned));
            impulsesOwned--;
            GameData.SaveImpulses(impulsesOwned);
            GUIController.instance.SetImpulseAmount(impulsesOwned);
            GameData.SaveToDisk();
            if (Missions.instance.IsMissionKeyActive("USE_IMPULSE"))
            {
                Missions.Instance.OnPlayerUsesImpulse();
            }
            GameController.Instance.GetPlayerController().Impulse();
        }
        // Runs even when nothing was owned, so the flag is set for at least one frame either way.
        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        else
        {
            yield return 0;
        }
        usingImpulse = false;
    }

    public bool IsUsingImpulse()
    {
        return usingImpulse;
    }

    /// <summary>
    /// Overwrites the runtime count only. It does not save or update the HUD.
    /// </summary>
    public void SetImpulsesOwned(int num)
    {
        impulsesOwned = num;
    }

    public int GetImpulsesOwned()
    {
        return impulsesOwned;
    }

    /// <summary>
    /// Same flow as BuyImpulse for shields: capped, paid with coins or bucks, and persisted through
    /// AddShields.
    /// </summary>
    public bool BuyShield()
    {
        if (shieldsOwned >= GameController.Instance.consumibleItemsMax)
        {
            return false;
        }
        if (shield.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= shield.price)
            {
                AddCoins(-shield.price);
                AddShields(1);
                bridge.logSoftCurrencyPurchase("pur_Item_Shield", "Coins_" + shield.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Coin));
                GameData.AddPurchaseOfType(PriceType.Coin);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForCoinsPackage(shield.price);
            }
        }
        else if (shield.priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= shield.price)
            {
                AddBills(-shield.price);
                AddShields(1);
                bridge.logSoftCurrencyPurchase("pur_Item_Shield", "Bucks_" + shield.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Buck));
                GameData.AddPurchaseOfType(PriceType.Buck);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForBillsPackage(shield.price);
            }
        }
        return false;
    }

    /// <summary>
    /// Adds to the runtime shield count, persists it and refreshes the HUD.
    /// </summary>
    public void AddShields(int amount)
    {
        shieldsOwned += amount;
        GameData.SaveShields(shieldsOwned);
        GameData.SaveToDisk();
        GUIController.instance.SetShieldAmount(shieldsOwned);
    }

    /// <summary>
    /// In the tutorial it applies a shield at once, without waiting and without spending one.
    /// Otherwise it waits on the panel, the pause and any running impulse before it spends one. The
    /// shield branch has no trailing yield, so when nothing is owned the coroutine finishes as soon
    /// as it starts.
    /// </summary>
    public IEnumerator UseShield()
    {
        usingShield = true;
        if (GameController.Instance.IsDoingTutorial())
        {
            GUIController.instance.SetShieldAmount(shieldsOwned);
            GameController.Instance.GetPlayerController().Shield();
        }
        else if (instance.GetShieldsOwned() > 0)
        {
            // This wait includes IsUsingImpulse, so a shield requested together with an impulse
            // fires after the impulse coroutine ends.
            while (GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause || IsUsingImpulse())
            {
                if (Time.timeScale == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    yield return 0;
                }
            }
            // Logs the count before the decrement, like the impulse path.
            bridge.logEventGoogleAnalytics("Item Used", "Shield", "Owned: " + (shieldsOwned));
            shieldsOwned--;
            GameData.SaveShields(shieldsOwned);
            GUIController.instance.SetShieldAmount(shieldsOwned);
            GameData.SaveToDisk();
            if (Missions.instance.IsMissionKeyActive("USE_SHIELD"))
            {
                Missions.Instance.OnPlayerUsesShield();
            }
            GameController.Instance.GetPlayerController().Shield();
        }
        usingShield = false;
    }

    public bool IsUsingShield()
    {
        return usingShield;
    }

    public void SetShieldsOwned(int num)
    {
        shieldsOwned = num;
    }

    public int GetShieldsOwned()
    {
        return shieldsOwned;
    }

    /// <summary>
    /// Same flow as BuyImpulse for full multiplies.
    /// </summary>
    public bool BuyFullMultiply()
    {
        if (fullMultiplysOwned >= GameController.Instance.consumibleItemsMax)
        {
            return false;
        }
        if (fullMultiply.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= fullMultiply.price)
            {
                AddCoins(-fullMultiply.price);
                AddFullMultiplys(1);
                bridge.logSoftCurrencyPurchase("pur_Item_Multiplier", "Coins_" + fullMultiply.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Coin));
                GameData.AddPurchaseOfType(PriceType.Coin);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForCoinsPackage(fullMultiply.price);
            }
        }
        else if (fullMultiply.priceType == PriceType.Buck)
        {
            if (GameData.LoadBill() >= fullMultiply.price)
            {
                AddBills(-fullMultiply.price);
                AddFullMultiplys(1);
                bridge.logSoftCurrencyPurchase("pur_Item_Multiplier", "Bucks_" + fullMultiply.price, GameData.TotalPurchases + "_" + GameData.NumberOfPurchasesOfType(PriceType.Buck));
                GameData.AddPurchaseOfType(PriceType.Buck);
                GameData.SaveToDisk();
                return true;
            }
            else
            {
                AskForBillsPackage(fullMultiply.price);
            }
        }
        return false;
    }

    /// <summary>
    /// Adds to the runtime full-multiply count, persists it and refreshes the HUD.
    /// </summary>
    public void AddFullMultiplys(int amount)
    {
        fullMultiplysOwned += amount;
        GameData.SaveFullMultiplys(fullMultiplysOwned);
        GameData.SaveToDisk();
        GUIController.instance.SetFullMultiplyAmount(fullMultiplysOwned);
    }

    /// <summary>
    /// Same wait and spend flow as UseImpulse. It does not wait on a running impulse and has no
    /// trailing frame, so with nothing owned it finishes as soon as it starts.
    /// </summary>
    public IEnumerator UseFullMultiply()
    {
        usingFullMultiply = true;
        if (instance.GetFullMultiplysOwned() > 0)
        {
            while (GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause)
            {
                if (Time.timeScale == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    yield return 0;
                }
            }
            bridge.logEventGoogleAnalytics("Item Used", "Full Multiply", "Owned: " + (fullMultiplysOwned));
            fullMultiplysOwned--;
            GameData.SaveFullMultiplys(fullMultiplysOwned);
            GUIController.instance.SetFullMultiplyAmount(fullMultiplysOwned);
            GameData.SaveToDisk();
            if (Missions.instance.IsMissionKeyActive("USE_FULLMULTIPLY"))
            {
                Missions.Instance.OnPlayerUsesFullMultiply();
            }
            GameController.Instance.GetPlayerController().FullMultiply();
        }
        usingFullMultiply = false;
    }

    public bool IsUsingFullMultiply()
    {
        return usingFullMultiply;
    }

    public void SetFullMultiplysOwned(int num)
    {
        fullMultiplysOwned = num;
    }

    public int GetFullMultiplysOwned()
    {
        return fullMultiplysOwned;
    }

    /// <summary>
    /// StopCoroutine with a string stops only coroutines started on this component under that same
    /// name.
    /// </summary>
    public void StartEnemyAnimation()
    {
        enemyAnim = true;
        enemyFollow.SetActive(true);
        StopCoroutine("WaitInput");
        StopCoroutine("MoveToCar");
        // Resets the chaser to 5 units behind, facing forward, in its parent's space.
        enemyFollow.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
        enemyFollow.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// StopAllCoroutines also ends InitParticles.
    /// </summary>
    public void StartAnimation()
    {
        // Switches from showroom to race start. Turning camSpring and lightsMM off hands the
        // camera to its animation and stops Update's blinking. StopAllCoroutines also ends any Use
        // coroutine this component was running.
        anim = true;
        camSpring = false;

        lightsMM = false;
        StopAllCoroutines();
        players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff ();
        players[carIndex].player.GetComponent<AnimatorController>().CharacterRun();
        // Headlights for both the player and the chaser follow the current day or night setting,
        // not the showroom blink cycle.
        if (SettingMaterial.instance.IsNight())
        {
            players[carIndex].player.GetComponent<Controller>().TurnHeadLightsOn();
            enemyFollow.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOn();
        }
        else
        {
            players[carIndex].player.GetComponent<Controller>().TurnHeadLightsOff();
            enemyFollow.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOff();
        }
        CameraFollow.instace.GetComponent<Animation>().Play("Ini");
        for (int i = 0; i < bankDoors.Length; i++)
        {
            bankDoors[i].Play();
        }
        for (int i = 0; i < bankPolices.Length; i++)
        {
            bankPolices[i].Play();
        }
        // The null check covers a player controller that does not exist yet.
        if (GameController.Instance.GetPlayerController() != null)
        {
            GameController.Instance.GetPlayerController().DisablePilot();
        }
    }

    /// <summary>
    /// Marks an animation as running and stops the spring, but leaves lights and coroutines
    /// untouched.
    /// </summary>
    public void ResetAnimation()
    {
        anim = true;
        camSpring = false;
        players[carIndex].player.GetComponent<AnimatorController>().PlayerIdle();
    }

    public void EndEnemyAnimation()
    {
        enemyAnim = false;
    }

    /// <summary>
    /// Stops the camera animation. camSpring stays off until Init runs again.
    /// </summary>
    public void EndAnimation()
    {
        anim = false;
        CameraFollow.instace.GetComponent<Animation>().Stop();
    }

    public bool IsEnemyAnimation()
    {
        return enemyAnim;
    }

    public bool IsAnimation()
    {
        return anim;
    }

    void InitEnemyFollow()
    {
        enemyFollow.name = "EnemyFollow";
        enemyFollow.GetComponent<ControllerEnemyFollow>().enabled = false;
    }

    /// <summary>
    /// Sets the runtime flag and the saved flag together, so they agree. RefundNoAds reverses both.
    /// </summary>
    public void BuyNoAds()
    {
        GameController.Instance.noAds = true;
        GameData.SaveNoAds(true);
        GameData.SaveToDisk();
    }

    public void RefundNoAds()
    {
        GameController.Instance.noAds = false;
        GameData.SaveNoAds(false);
        GameData.SaveToDisk();
    }

    /// <summary>
    /// Sets the coin doubler in both the runtime flag and GameData. RefundCoinsx2 clears both.
    /// </summary>
    public void BuyCoinsx2()
    {
        GameController.Instance.coinsx2 = true;
        GameData.SaveCoinsx2(true);
        GameData.SaveToDisk();
    }

    public void RefundCoinsx2()
    {
        GameController.Instance.coinsx2 = false;
        GameData.SaveCoinsx2(false);
        GameData.SaveToDisk();
    }

    /// <summary>
    /// Product ids that match none of the three packs are ignored.
    /// </summary>
    public void BuyPack(string packId)
    {
        if (packId == AppEventHandler.PackIniId)
        {
            BuyPackIni();
        }
        else if (packId == AppEventHandler.PackSkinsId)
        {
            BuyPackUnlockAllSkins();
        }
        else if (packId == AppEventHandler.PackCarsId)
        {
            BuyPackUnlockAllCars();
        }
    }

    /// <summary>
    /// Each Add call saves and refreshes the HUD on its own. The log uses the store's localized
    /// price for the pack.
    /// </summary>
    void BuyPackIni()
    {
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
        AddImpulses(buyPackIniImpulses);
        AddShields(buyPackIniShields);
        AddFullMultiplys(buyPackIniFullMults);
        bridge.logRealMoneyPurchase("PackIni", 1, "Banner", AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.PackIniId));
        GUIController.instance.ShowBanner();
    }

    /// <summary>
    /// Only the pack flag is saved, not each skin's own flag. The runtime array is updated so the
    /// change shows before the next Init.
    /// </summary>
    void BuyPackUnlockAllSkins()
    {
        GameData.SaveUnlockAllSkins(true);
        GameData.SaveToDisk();
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
        bridge.logRealMoneyPurchase("PackUnlockAllSkins", 1, "Banner", AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.PackSkinsId));
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i].isUnLock = true;
        }
        GUIController.instance.ShowBanner();
    }

    void BuyPackUnlockAllCars()
    {
        GameData.SaveUnlockAllCars(true);
        GameData.SaveToDisk();
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
        bridge.logRealMoneyPurchase("PackUnlockAllCars", 1, "Banner", AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.PackCarsId));
        for (int i = 0; i < players.Length; i++)
        {
            players[i].isUnLock = true;
        }
        GUIController.instance.ShowBanner();
    }

    public void RefundPack(string packId)
    {
        if (packId == AppEventHandler.PackSkinsId)
        {
            RefundPackUnlockAllSkins();
        }
        else if (packId == AppEventHandler.PackCarsId)
        {
            RefundPackUnlockAllCars();
        }
    }

    /// <summary>
    /// Skins with their own saved unlock stay unlocked. Skin 0 is saved unlocked by every Init, so
    /// it keeps its unlock.
    /// </summary>
    void RefundPackUnlockAllSkins()
    {
        GameData.SaveUnlockAllSkins(false);
        GameData.SaveToDisk();
        for (int i = 0; i < skins.Length; i++)
        {
            if (GameData.LoadUnlockSkin(i))
            {
                continue;
            }
            skins[i].isUnLock = false;
        }
    }

    /// <summary>
    /// Cars with their own saved unlock, including car 0, stay unlocked. The rest lock again.
    /// </summary>
    void RefundPackUnlockAllCars()
    {
        GameData.SaveUnlockAllCars(false);
        GameData.SaveToDisk();
        for (int i = 0; i < players.Length; i++)
        {
            if (GameData.LoadUnlockCar(i))
            {
                continue;
            }
            players[i].isUnLock = false;
        }
    }

    /// <summary>
    /// The index must match the id's position in AskForCoinsPackage's productNames for the right
    /// amount to be credited.
    /// </summary>
    public void BuyPackCoins(string packId)
    {
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
        int packIndex = 0;
        // An unrecognised packId leaves packIndex at 0, which credits the smallest coin pack.
        if (packId == AppEventHandler.StackOfCoinsId) 		{ packIndex = 0; } 
		else if (packId == AppEventHandler.PileOfCoinsId)  	{ packIndex = 1; } 
		else if (packId == AppEventHandler.VaultOfCoinsId)  	{ packIndex = 2; } 
        else if (packId == AppEventHandler.SafeOfCoinsId) 	{ packIndex = 3; } 
        // Example: the second coin pack holding 5000 coins is logged as Coins_5000.
        bridge.logRealMoneyPurchase("Coins_" + buyCoinsAmount[packIndex], 1, "CoinsShop", AlleTro.Bridge.getProductLocalizedPrice(packId));
        AddCoins(buyCoinsAmount[packIndex]);
    }
    
	/// <summary>
	/// Credits the bucks pack matching the id; an unrecognised id credits the first pack. If the
	/// purchase started from the save-me screen, it clears that flag and, when a game is running
	/// with no life left, resumes save-me after 0.1 seconds.
	/// </summary>
	public void BuyPackBills(string packId)
    {
        SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
        int packIndex = 0;
        int cant = 0;
        if (packId == AppEventHandler.BunchOfBucksId) 		{ packIndex = 0; } 
		else if (packId == AppEventHandler.HeapOfBucksId)  { packIndex = 1; } 
		else if (packId == AppEventHandler.CrateOfBucksId) { packIndex = 2; } 
        else if (packId == AppEventHandler.SafeOfBucksId) 	{ packIndex = 3; }
        cant = buyBillsAmount[packIndex];
        bridge.logRealMoneyPurchase("BucksPack" + cant, 1, "BucksShop", AlleTro.Bridge.getProductLocalizedPrice(packId));
        AddBills(cant);
        if (GameData.LoadBuyingBucksFromSaveMe())
        {
            GameData.SaveBuyingBucksFromSaveMe(false);
            if (GameController.Instance.IsPlaying() && GameAttribute.gameAttribute.life <= 0)
            {
                // Invoke calls DoSaveMe by name on this component after 0.1 seconds of scaled
                // time.
                Invoke("DoSaveMe", 0.1f);
            }
        }
    }

    /// <summary>
    /// Restarts the save-me countdown, then runs the same action as the save-me button.
    /// </summary>
    void DoSaveMe()
    {
        GameController.Instance.ResumeSaveMeCountDown();
        GUICallbacks.instance.OnClickGPSaveMe();
    }

    /// <summary>
    /// On Android and iOS no coins are credited here. A ready rewarded ad is shown, or one is
    /// fetched and an info dialog explains it. Elsewhere, freeCoins is credited straight away.
    /// </summary>
    public void FreeCoins()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (AlleTro.Bridge.isAvailableHZIncentivizedAd("free-coins"))
            {
                AlleTro.Bridge.showHZIncentivizedAd("free-coins");
                bridge.logEventGoogleAnalytics("Ads", "FreeCoins", GUIController.instance.GetActivePanelName());
            }
            else
            {
                AlleTro.Bridge.fetchHZIncentivizedAd("free-coins");
                Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
            }
        }
        else
        {
            SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
            AddCoins(freeCoins);
        }
    }

    /// <summary>
    /// On Android and iOS a rewarded ad is shown or fetched. Elsewhere UseFreeBox runs at once.
    /// </summary>
    public void FreeBox()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (AlleTro.Bridge.isAvailableHZIncentivizedAd("free-box"))
            {
                AlleTro.Bridge.showHZIncentivizedAd("free-box");
                bridge.logEventGoogleAnalytics("Ads", "FreeBox", GUIController.instance.GetActivePanelName());
            }
            else
            {
                AlleTro.Bridge.fetchHZIncentivizedAd("free-box");
                Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
            }
        }
        else
        {
            SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
            UseFreeBox();
        }
    }

    /// <summary>
    /// Counts the box, stamps the use time that starts the wait period, opens the box reward panel
    /// and disables the free-box button.
    /// </summary>
    public void UseFreeBox()
    {
        GameData.SaveFreeBoxCount(GameData.LoadFreeBoxCount() + 1);
        GameData.SaveFreeBoxUsedTime();
        GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
        GUIController.instance.DisableFreeBoxBtt();
    }

    //this reset is controlled by timestamp
    public void ResetFreeBox()
    {
        // Stamping first makes IsFreeBoxResetTime false for the next freeBoxResetPeriod hours.
        GameData.SaveFreeBoxResetTime();
        //when it reset, you should be allowed to access the available times again
        GameData.SaveFreeBoxCount(0);
    }

    public DateTime GetNextFreeBoxTime()
    {
        // The saved value is read as ticks. Example: last use at tick T with a 30-minute wait
        // gives T plus 30 minutes.
        return new DateTime(GameData.LoadFreeBoxUsedTime()).AddMinutes(freeBoxWaitPeriod);
    }

    public bool IsFreeBoxUsableTime()
    {
        // Compared with DateTime.UtcNow, so the saved stamp is used as a UTC tick count.
        return DateTime.UtcNow.Ticks > GetNextFreeBoxTime().Ticks;
    }

    public bool MaxFreeBoxes()
    {
        // True once the count reaches the limit. Example: with maxFreeBoxes 3, a count of 3
        // returns true.
        return GameData.LoadFreeBoxCount() >= instance.maxFreeBoxes;
    }
    public bool IsFreeBoxAvailable()
    {
        // Both limits must pass. Example: max 3, count 2, last use 10 minutes ago with a 30-minute
        // wait gives false until 20 more minutes pass.
        return GameData.LoadFreeBoxCount() < instance.maxFreeBoxes && instance.IsFreeBoxUsableTime();
    }

    public DateTime GetNextFreeBoxResetTime()
    {
        return new DateTime(GameData.LoadFreeBoxResetTime()).AddHours(freeBoxResetPeriod);
    }

    public bool IsFreeBoxResetTime()
    {
        // A saved value of 0 means no reset has been stamped yet, so a reset is due at once.
        return GameData.LoadFreeBoxResetTime() == 0 || DateTime.UtcNow.Ticks > GetNextFreeBoxResetTime().Ticks;
    }

    /// <summary>
    /// On Android and iOS, pauses the save-me countdown before showing the ad. Off device it calls
    /// the video-complete handler directly, with no ad.
    /// </summary>
    public void FreeSaveMe()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me"))
            {
                GameController.Instance.PauseSaveMeCountDown();
                AlleTro.Bridge.showHZIncentivizedAd("save-me");
                bridge.logEventGoogleAnalytics("Ads", "SaveMe", GUIController.instance.GetActivePanelName());
            }
            else
            {
                AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
                Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
            }
        }
        else
        {
            GUICallbacks.instance.OnGPSaveMeVideoComplete();
        }
    }

    /// <summary>
    /// Adds to the saved balance, so negative amounts spend. Example: 300 coins and AddCoins(-200)
    /// leaves 100. The total shown in the HUD is read back after the save.
    /// </summary>
    public void AddCoins(int amount)
    {
        GameData.SaveCoin(GameData.LoadCoin() + amount);
        GameData.SaveToDisk();
        GUIController.instance.SetTotalCoins(GameData.LoadCoin());
    }

    /// <summary>
    /// Same as AddCoins for the bills balance.
    /// </summary>
    public void AddBills(int amount)
    {
        GameData.SaveBill(GameData.LoadBill() + amount);
        GameData.SaveToDisk();
        GUIController.instance.SetTotalBills(GameData.LoadBill());
    }

    /// <summary>
    /// Returns the selected car even when it is inactive, using the same carIndex as the camera.
    /// </summary>
    public GameObject GetPlayer()
    {
        return players[carIndex].player;
    }

    public GameObject GetEnemy()
    {
        return enemyFollow;
    }

    public int GetSelectedCar()
    {
        return carIndex;
    }

    /// <summary>
    /// Returns the selected skin's texture from skins, not from skinsMaterial.
    /// </summary>
    public Texture GetSkin()
    {
        return skins[skinIndex].skin;
    }

    public int GetSelectedSkin()
    {
        return skinIndex;
    }

    /// <summary>
    /// Applies to every car, not only the active one.
    /// </summary>
    public void EnablePilots()
    {
        for (int i = 0; i < players.Length; i++)
        {
            Controller controller = players[i].player.GetComponent<Controller>();
            controller.EnablePilot();
        }
    }

    public void DisablePilots()
    {
        for (int i = 0; i < players.Length; i++)
        {
            Controller controller = players[i].player.GetComponent<Controller>();
            controller.DisablePilot();
        }
    }

    public void EnablePilot(int i)
    {
        Controller controller = players[i].player.GetComponent<Controller>();
        controller.EnablePilot();
    }

    public void DisablePilot(int i)
    {
        Controller controller = players[i].player.GetComponent<Controller>();
        controller.DisablePilot();
    }

    /// <summary>
    /// Keeps exactly one backdrop active. ShowBuildingsBehind below does the reverse.
    /// </summary>
    public void ShowSidewalksBehind()
    {
        sidewalksBehind.SetActive(true);
        buildingsBehind.SetActive(false);
    }

    public void ShowBuildingsBehind()
    {
        sidewalksBehind.SetActive(false);
        buildingsBehind.SetActive(true);
    }

    /// <summary>
    /// Runs the showroom police lights on a 3-seconds-off, 1-second-on cycle for the selected car.
    /// The state is applied again on every call. Example: 0.5 seconds into the on phase keeps them
    /// on; past 1 second it turns them off and restarts the timer.
    /// </summary>
    void PlayerPoliceLights()
    {
        if (policeLightsOn)
        {
            if ((Time.time - policeLightsTime) > 1f)
            {
                players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff();
                policeLightsOn = false;
                policeLightsTime = Time.time;
            }
            else
            {
                players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOn();
            }
        }
        else
        {
            if ((Time.time - policeLightsTime) > 3f)
            {
                players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOn();
                policeLightsOn = true;
                policeLightsTime = Time.time;
            }
            else
            {
                players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff();
            }
        }
    }

    /// <summary>
    /// Same blink cycle for the headlights, except the on and off durations come from the car's own
    /// Controller headLightsOn and headLightsOff values.
    /// </summary>
    void PlayerHeadLights()
    {
        Controller controller = players[carIndex].player.GetComponent<Controller>();
        if (headLightsOn)
        {
            if ((Time.time - headLightsTime) > controller.headLightsOn)
            {
                controller.TurnHeadLightsOff();
                headLightsOn = false;
                headLightsTime = Time.time;
            }
            else
            {
                controller.TurnHeadLightsOn();
            }
        }
        else
        {
            if ((Time.time - headLightsTime) > controller.headLightsOff)
            {
                controller.TurnHeadLightsOn();
                headLightsOn = true;
                headLightsTime = Time.time;
            }
            else
            {
                controller.TurnHeadLightsOff();
            }
        }
    }
}
