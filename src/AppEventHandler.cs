using UnityEngine;
using AlleTro;
using I2.Loc;
using System;
using System.Collections;
using Parse;

public class AppEventHandler : MonoBehaviour
{
    public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
    public const string DoubleCoinsId = "com.calvonia.dirtbikesurvival.doublecoins";
    public const string NoAdsId = "com.calvonia.dirtbikesurvival.noads";
    public const string StackOfCoinsId = "com.calvonia.dirtbikesurvival.stackofcoins";
    public const string PileOfCoinsId = "com.calvonia.dirtbikesurvival.pileofcoins";
    public const string VaultOfCoinsId = "com.calvonia.dirtbikesurvival.vaultofcoins";
    public const string SafeOfCoinsId = "com.calvonia.dirtbikesurvival.mountainofcoins";
    public const string BunchOfBucksId = "com.calvonia.dirtbikesurvival.bunchofbucks";
    public const string HeapOfBucksId = "com.calvonia.dirtbikesurvival.heapofbucks";
    public const string CrateOfBucksId = "com.calvonia.dirtbikesurvival.crateofbucks";
    public const string SafeOfBucksId = "com.calvonia.dirtbikesurvival.mountainofbills";
    public const string Player05Id = "com.calvonia.dirtbikesurvival.fiveplayer";
    public const string Player06Id = "com.calvonia.dirtbikesurvival.sixplayer";
    public const string Player07Id = "com.calvonia.dirtbikesurvival.sevenplayer";
    public const string Player08Id = "com.calvonia.dirtbikesurvival.eightplayer";
    public const string Player09Id = "com.calvonia.dirtbikesurvival.nineplayer";
    public const string Player10Id = "com.calvonia.dirtbikesurvival.tenplayer";
    public const string Player11Id = "com.calvonia.dirtbikesurvival.elevenplayer";
    public const string Player12Id = "com.calvonia.dirtbikesurvival.twelveplayer";
    public const string Player13Id = "com.calvonia.dirtbikesurvival.thirdteenplayer";
    public const string Player14Id = "com.calvonia.dirtbikesurvival.fourteenplayer";
    public const string Player15Id = "com.calvonia.dirtbikesurvival.fiveteenplayer";
    public const string Player16Id = "com.calvonia.dirtbikesurvival.sixteenplayer";
    public const string Player17Id = "com.calvonia.dirtbikesurvival.seventeenplayer";
    public const string Player18Id = "com.calvonia.dirtbikesurvival.eighteenplayer";
    public const string Player19Id = "com.calvonia.dirtbikesurvival.nineteenplayer";
    public const string Player20Id = "com.calvonia.dirtbikesurvival.twentyplayer";
    public const string Player21Id = "com.calvonia.dirtbikesurvival.twentyoneplayer";
    public const string Player22Id = "com.calvonia.dirtbikesurvival.twentytwoplayer";
    public const string Player23Id = "com.calvonia.dirtbikesurvival.twentythreeplayer";
    public const string Player24Id = "com.calvonia.dirtbikesurvival.twentyfourplayer";
    public const string Player25Id = "com.calvonia.dirtbikesurvival.twentyfiveplayer";
    public const string Player26Id = "com.calvonia.dirtbikesurvival.twentysixplayer";
    public const string Player27Id = "com.calvonia.dirtbikesurvival.twentysevenplayer";
    public const string Player28Id = "com.calvonia.dirtbikesurvival.twentyeightplayer";
    public const string Skin13Id = "com.calvonia.dirtbikesurvival.thirdteenskin";
    public const string Skin14Id = "com.calvonia.dirtbikesurvival.fourteenskin";
    public const string Skin15Id = "com.calvonia.dirtbikesurvival.fiveteenskin";
    public const string Skin16Id = "com.calvonia.dirtbikesurvival.sixteenskin";
    public const string Skin17Id = "com.calvonia.dirtbikesurvival.seventeenskin";
    public const string Skin18Id = "com.calvonia.dirtbikesurvival.eighteenskin";
    public const string Skin19Id = "com.calvonia.dirtbikesurvival.nineteenskin";
    public const string Skin20Id = "com.calvonia.dirtbikesurvival.twentyskin";
    public const string Skin21Id = "com.calvonia.dirtbikesurvival.twentyoneskin";
    public const string Skin22Id = "com.calvonia.dirtbikesurvival.twentytwoskin";
    public const string Skin23Id = "com.calvonia.dirtbikesurvival.twentythreeskin";
    public const string Skin24Id = "com.calvonia.dirtbikesurvival.twentyfourskin";
    public const string Skin25Id = "com.calvonia.dirtbikesurvival.twentyfiveskin";
    public const string Skin26Id = "com.calvonia.dirtbikesurvival.twentysixskin";
    public const string Skin27Id = "com.calvonia.dirtbikesurvival.twentysevenskin";
    public const string Skin28Id = "com.calvonia.dirtbikesurvival.twentyeightskin";
    public const string PackIniId = "com.calvonia.dirtbikesurvival.pack_01";
    public const string PackSkinsId = "com.calvonia.dirtbikesurvival.pack02";
    public const string PackCarsId = "com.calvonia.dirtbikesurvival.pack03";

    public static string bundleVersion = "2.2.1";
    public static string gameName = "Dirtbike Survival Block Motos";
    public static readonly string[] Achievements = { "achievement_slow_dirtbike", "achievement_regular_dirtbike", "achievement_fast_dirtbike",
                                                    "achievement_faster_dirtbike", "achievement_the_fastest_dirtbike" };
    public static readonly int[] AchievementPoints = { 2500, 10000, 100000, 1000000, 2000000 };
    private readonly int[] NotificationsTime = { 172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000 };
    // In seconds: 2days, 5days, 7days, 15days, 24days, 30days, 60days.
    private string[] NotificationsText;
    private string FreeGiftText;
    public static int RacesBetweenAds = 2;
    public float TimeBetweenAds = 30f;
    private static float totalTime = 0f;
    private static int addRaces = 0;
    private bool isiOSorAndroid;
    private int maxConnectionAttemps = 3;

    public Bridge bridge;

    private static bool listnersAddedBilling = false;

    void Awake()
    {
        InitIOS();
        InitAndroid();

        isiOSorAndroid = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
        
        InitBilling();

        Bridge.RegisterForRemoteNotifications();
        ParsePush.ParsePushNotificationReceived += (object sender, ParsePushNotificationEventArgs args) =>
        {
            #if UNITY_ANDROID
            AndroidJavaClass pushHelperClass = new AndroidJavaClass("com.parse.ParsePushUnityHelper");
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");        
            pushHelperClass.CallStatic("handleParsePushNotificationReceived", currentActivity, args.StringPayload);
            #endif
        };
    }

    private void InitAchievements()
    {
        for (int i = 0; i < ShopCharacter.instance.skins.Length; i++)
        {
            if (!string.IsNullOrEmpty(ShopCharacter.instance.skins[i].achievementId))
            {
                Bridge.RegisterAchievement(ShopCharacter.instance.skins[i].achievementId);
            }
        }

        for (int i = 0; i < ShopCharacter.instance.players.Length; i++)
        {
            if (!string.IsNullOrEmpty(ShopCharacter.instance.players[i].achievementId))
            {
                Bridge.RegisterAchievement(ShopCharacter.instance.players[i].achievementId);
            }
        }
    }

    private void OnAchievementsLoaded(System.Collections.Generic.List<AchievementInfo> achievementList)
    {
        for (int i = 0; i < ShopCharacter.instance.skins.Length; i++)
        {
            if (ShopCharacter.instance.skins[i].priceType != ShopCharacter.PriceType.RealMoney)
            {
                AchievementInfo achievement = this.getAchievement(ShopCharacter.instance.skins[i].achievementId, achievementList);
                if (achievement == null)
                {
                    continue;
                }
                if (ShopCharacter.instance.skins[i].isUnLock && !achievement.Obtained)
                {
                    Bridge.UnlockAchievement(achievement.Id);
                }
                else if (!ShopCharacter.instance.skins[i].isUnLock && achievement.Obtained)
                {
                    ShopCharacter.instance.UnlockSkin(i, false);
                }
            }
        }

        for (int i = 0; i < ShopCharacter.instance.players.Length; i++)
        {
            if (ShopCharacter.instance.players[i].priceType != ShopCharacter.PriceType.RealMoney)
            {
                AchievementInfo achievement = this.getAchievement(ShopCharacter.instance.players[i].achievementId, achievementList);
                if (achievement == null)
                {
                    continue;
                }
                if (ShopCharacter.instance.players[i].isUnLock && !achievement.Obtained)
                {
                    Bridge.UnlockAchievement(achievement.Id);
                }
                else if (!ShopCharacter.instance.players[i].isUnLock && achievement.Obtained)
                {
                    ShopCharacter.instance.UnlockCar(i, false);
                }
            }
        }
    }

    AchievementInfo getAchievement(string id, System.Collections.Generic.List<AchievementInfo> achievementList)
    {
        return achievementList.Find (delegate (AchievementInfo achievement) { return achievement.Id == id; });
    }

    void Start()
    {
        LanguageSource source = LocalizationManager.Sources[0];

        InitAchievements();
        // A first start records the version, so only a later update shows the news.
        if (GameData.LoadBundleVersion() == string.Empty)
        {
            UpdateToNewVersion();
        }

        NotificationsText = new string[] {  source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_01"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_02"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_03"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_04"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_05"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_06"),
                                            source.GetTermTranslation("NOTIFICACIONES/NOTIFICACION_07")
                                         };
                                         
        string msg = "⛽";

        FreeGiftText = msg + " " + source.GetTermTranslation("NOTIFICACIONES/FREE_GIFT") + " " + msg;

        bridge.StartSessionGoogleAnalytics(true);
        Bridge.EnableAdvertisingIdCollection(true);
        
        if (isiOSorAndroid)
        {
            Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_DISABLE_AUTOMATIC_FETCHING");
            Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
            Bridge.setDisplayListenerHeyzapAds("VideoAdDisplayListener");
            Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
            
            Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
            Bridge.VideoAdDisplayListenerDelegate += VideoAdDisplayListener;
            Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;

            Bridge.fetchHZInterstitialAd("main-menu");
            Bridge.fetchHZInterstitialAd("score-menu");
            Bridge.fetchHZIncentivizedAd("free-coins");
            Bridge.fetchHZIncentivizedAd("free-box");
            Bridge.fetchHZIncentivizedAd("save-me");

            Bridge.RequestNotificationPermissions();
            Bridge.CancelAllLocalNotifications();
            Bridge.ApplicationIconBadgeNumber(0);
        }
        StartCoroutine("DelayedShowPromotion");
    }

    void InitIOS()
    {
        #if UNITY_IOS
            Bridge.addEventListener("PLAYER_AUTH_STATE_CHANGED");
            Bridge.OnGameCenterAuth += OnGameCenterAuth;

            Bridge.addEventListener("ON_ACHIEVEMENTS_LOADED");
            Bridge.OnAchievementsLoaded += OnAchievementsLoaded;
            Bridge.initGameCenterManager();
        #endif
    }

    void InitAndroid()
    {
        #if UNITY_ANDROID
            Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
            Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
            Bridge.addEventListener("PLAYER_DISCONNECTED");
            Bridge.OnGameCenterAuth += OnGameCenterAuth;
            Bridge.OnScoreLoaded += OnScoreLoaded;
            Bridge.OnPlayerDisconnected += OnPlayerDisconnected;

            if(Bridge.IsPlayerConnected)
            {
                OnGameCenterAuth(true);
            }

            int connectionAttemps = GameData.LoadPlayerConnectionAttemps();
            
            if (GameData.LoadPlayerConnected() || connectionAttemps < maxConnectionAttemps)
            {
                connectionAttemps++;
                GameData.SavePlayerConnectionAttemps(connectionAttemps);   
                Bridge.initGameCenterManager();
            }            
        #endif
    }

    private void InitBilling()
    {
        if (listnersAddedBilling) return;


        Bridge.addProduct(DoubleCoinsId);
        Bridge.addProduct(NoAdsId);
        Bridge.addProduct(StackOfCoinsId);
        Bridge.addProduct(PileOfCoinsId);
        Bridge.addProduct(VaultOfCoinsId);
        Bridge.addProduct(SafeOfCoinsId);
        Bridge.addProduct(BunchOfBucksId);
        Bridge.addProduct(HeapOfBucksId);
        Bridge.addProduct(CrateOfBucksId);
        Bridge.addProduct(SafeOfBucksId);
        Bridge.addProduct(Player05Id);
        Bridge.addProduct(Player06Id);
        Bridge.addProduct(Player07Id);
        Bridge.addProduct(Player08Id);
        Bridge.addProduct(Player09Id);
        Bridge.addProduct(Player10Id);
        Bridge.addProduct(Player11Id);
        Bridge.addProduct(Player12Id);
        Bridge.addProduct(Player13Id);
        Bridge.addProduct(Player14Id);
        Bridge.addProduct(Player15Id);
        Bridge.addProduct(Player16Id);
        Bridge.addProduct(Player17Id);
        Bridge.addProduct(Player18Id);
        Bridge.addProduct(Player19Id);
        Bridge.addProduct(Player20Id);
        Bridge.addProduct(Player21Id);
        Bridge.addProduct(Player22Id);
        Bridge.addProduct(Player23Id);
        Bridge.addProduct(Player24Id);
        Bridge.addProduct(Player25Id);
        Bridge.addProduct(Player26Id);
        Bridge.addProduct(Player27Id);
        Bridge.addProduct(Player28Id);
        Bridge.addProduct(Skin13Id);
        Bridge.addProduct(Skin14Id);
        Bridge.addProduct(Skin15Id);
        Bridge.addProduct(Skin16Id);
        Bridge.addProduct(Skin17Id);
        Bridge.addProduct(Skin18Id);
        Bridge.addProduct(Skin19Id);
        Bridge.addProduct(Skin20Id);
        Bridge.addProduct(Skin21Id);
        Bridge.addProduct(Skin22Id);
        Bridge.addProduct(Skin23Id);
        Bridge.addProduct(Skin24Id);
        Bridge.addProduct(Skin25Id);
        Bridge.addProduct(Skin26Id);
        Bridge.addProduct(Skin27Id);
        Bridge.addProduct(Skin28Id);
        Bridge.addProduct(PackIniId);
        Bridge.addProduct(PackSkinsId);
        Bridge.addProduct(PackCarsId);

        Bridge.addEventListener("ON_PRODUCT_PURCHASED");
        Bridge.addEventListener("ON_PRODUCT_CONSUMED");
        
        Bridge.OnProductConsumed += OnProductConsumed;
        
        Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
        Bridge.OnBillingConnected += OnBillingConnected;
        
        Bridge.OnTransactionComplete += OnTransactionComplete;
        Bridge.SubscribeInAppPurchases();
        Bridge.loadStore();
        
        listnersAddedBilling = true;
    }

    void OnApplicationQuit()
    {
        GameData.SaveToDisk();
        ParsePush.UnsubscribeAsync("Test");
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            GameData.SaveMissionsAttributes();
            GameData.SaveToDisk();
            
            if (isiOSorAndroid && NotificationsText != null)
            {
                for (int i = 0; i < NotificationsTime.Length; i++)
                {
                    Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
                }

                if (!ShopCharacter.instance.IsFreeBoxAvailable())
                {
                    TimeSpan ts = new TimeSpan(ShopCharacter.instance.GetNextFreeBoxTime().Ticks - DateTime.UtcNow.Ticks);
                    TimeSpan ts2 = new TimeSpan(ShopCharacter.instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks);
                    int secsTimer = (int)ts.TotalSeconds;
                    int secsTimerReset = (int)ts2.TotalSeconds;

                    if (ShopCharacter.instance.MaxFreeBoxes())
                    {
                        Bridge.ScheduleNotification(secsTimerReset, FreeGiftText, true, 1);
                    }
                    else
                    {
                        Bridge.ScheduleNotification(secsTimer < secsTimerReset ? secsTimer : secsTimerReset, FreeGiftText, true, 1);
                    }
                }
            }

            if (GameAttribute.gameAttribute != null && GUIController.instance != null)
            {
                if (!GameAttribute.gameAttribute.pause || GUIController.instance.IsResuming())
                {
                    GUICallbacks.instance.OnClickGPSuspend();
                }
            }
        }
        else
        {
            GUIController.instance.FreeBox();
            
            if (isiOSorAndroid)
            {
                Bridge.CancelAllLocalNotifications();
                Bridge.ApplicationIconBadgeNumber(0);
            }

            if (GUIController.instance.socialNetworkReward)
            {
                SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
                ShopCharacter.instance.AddCoins(ShopCharacter.instance.coinsSocialRw);
                GUIController.instance.socialNetworkReward = false;
            }

            if (!GameData.LoadSound())
            {
                AudioListenerPause(true);
            }                

            if (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.suspended)
            {
                GUICallbacks.instance.OnClickGPResumeSuspend();
            }
        }
    }

    IEnumerator DelayedShowPromotion()
    {
        yield return new WaitForSeconds(5.0f);
        ShowPromotion();
    }

    void Update()
    {
        if (isiOSorAndroid && 
            PatternSystem.instance.GetLoadingComplete() &&
            !GameData.LoadTutorial() &&  
            GameAttribute.gameAttribute != null && 
            !GameAttribute.gameAttribute.isPlaying &&
            GUIController.instance.IsPanelIni())
        {
            totalTime += Time.deltaTime;

            if (totalTime >= TimeBetweenAds && GUIController.instance.IsPanelIni() && !GameController.Instance.noAds)
            {
                Bridge.showHZInterstitialAd("main-menu");
                bridge.logEventGoogleAnalytics("Ads", "PeriodicAd", GUIController.instance.GetActivePanelName());
                totalTime = 0f;
            }
        }
            
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!GUIController.instance.IsPanelPause() && !GUIController.instance.IsPanelConsumibles())
            {
                GUICallbacks.instance.OnClickGPPause();
            }

            Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_48"),
                                          Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_49"),
                                          Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"),
                                          Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
            dialog.OnComplete += OnQuitDialogComplete;
        } 
    }

    void OnQuitDialogComplete(bool result)
    {
        if (result)
        {
            if (isiOSorAndroid)
            {
                for (int i = 0; i < NotificationsTime.Length; i++)
                {
                    Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
                }

                if (!ShopCharacter.instance.IsFreeBoxAvailable())
                {
                    TimeSpan ts = new TimeSpan(ShopCharacter.instance.GetNextFreeBoxTime().Ticks - DateTime.UtcNow.Ticks);
                    TimeSpan ts2 = new TimeSpan(ShopCharacter.instance.GetNextFreeBoxResetTime().Ticks - DateTime.UtcNow.Ticks);
                    int secsTimer = (int)ts.TotalSeconds;
                    int secsTimerReset = (int)ts2.TotalSeconds;

                    if (ShopCharacter.instance.MaxFreeBoxes())
                    {
                        Bridge.ScheduleNotification(secsTimerReset, FreeGiftText, true, 1);
                    }
                    else
                    {
                        Bridge.ScheduleNotification(secsTimer < secsTimerReset ? secsTimer : secsTimerReset, FreeGiftText, true, 1);
                    }
                }
            }
            
            Application.Quit();
        }
    }

    void OnApplicationDidBecomeActive()
    {
    }

    public static bool IsPlayerGameCenterAuthenticated()
    {
        return (GameData.LoadPlayerConnected());
    }

    public void OnGameCenterAuth(bool resultIsSucceeded)
    {
        GameData.SavePlayerConnected(resultIsSucceeded);
        if (!resultIsSucceeded)
            return;

        if (GameData.LoadShowingLeaderboard())
        {
            GameData.SaveShowingLeaderboard(false);
            Bridge.showLeaderboard(LeaderboardId);
        }
        // Load an user's score.
        Bridge.loadCurrentPlayerScore(LeaderboardId);
        
        for (int i = 0; i < AchievementPoints.Length; i++)
        {
            if (GameData.LoadHighScore() >= AchievementPoints[i])
            {
                Bridge.UnlockAchievement(Achievements[i]);
            }
        }
    }
    
    public void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
    {
        if (resultIsSucceeded)
        {
            if (loadedScore > GameData.LoadHighScore())
            {
                GameData.SaveHighScore(loadedScore);
                GUIController.instance.SetHighScore(GameData.LoadHighScore());
            }
            
            if (GameData.LoadHighScore() > 0 && GameData.LoadHighScore() > loadedScore)
            {
                Bridge.reportScore(GameData.LoadHighScore(), LeaderboardId);
            }
        }
    }
    
    private void OnPlayerDisconnected ()
    {
        GameData.SavePlayerConnected(false);
    }

    private void OnTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
    {
        if (isSuccess)
        {
            OnProcessingPurchasedProduct(productIdentifier);
        }
        else
        {
            if (((error == "ON_BILLING_SETUP_FINISHED") || (error == "BILLINGHELPERR_USER_CANCELLED")) && GameData.LoadBuyingBucksFromSaveMe())
            {
                GameData.SaveBuyingBucksFromSaveMe(false);
                GameController.Instance.ResetSaveMe();
            }
            else if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
                dialog.OnComplete += OnCompleteMessage;
            }
            else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
                dialog.OnComplete += OnCompleteMessage;
            }
            else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
                     error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
                     error == "BILLING_RESPONSE_RESULT_ERROR" ||
                     error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
                dialog.OnComplete += OnCompleteMessage;
            }
            ShopCharacter.instance.buying = false;
        }
    }

    void OnProcessingPurchasedProduct(string packId)
    {
        switch (packId)
        {
            case DoubleCoinsId:
                
                ShopCharacter.instance.BuyCoinsx2();                
                ShopCharacter.instance.buying = false;
                break;
                
            case NoAdsId:
                ShopCharacter.instance.BuyNoAds();  
                ShopCharacter.instance.buying = false;
                break;

            case PackIniId:
                Bridge.Consume(packId);
                break;

            case PackSkinsId:
            case PackCarsId:
                ShopCharacter.instance.BuyPack(packId);
                ShopCharacter.instance.buying = false;
                break;
                
            case Player05Id:
            case Player06Id:
            case Player07Id:
            case Player08Id:
            case Player09Id:
            case Player10Id:
            case Player11Id:
            case Player12Id:
            case Player13Id:
            case Player14Id:
            case Player15Id:
            case Player16Id:
            case Player17Id:
            case Player18Id:
            case Player19Id:
            case Player20Id:
            case Player21Id:
            case Player22Id:
            case Player23Id:
            case Player24Id:
            case Player25Id:
            case Player26Id:
            case Player27Id:
            case Player28Id:
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(packId), true);
                ShopCharacter.instance.buying = false;
                break;  

            case Skin13Id:
            case Skin14Id:
            case Skin15Id:
            case Skin16Id:
            case Skin17Id:
            case Skin18Id:
            case Skin19Id:
            case Skin20Id:
            case Skin21Id:
            case Skin22Id:
            case Skin23Id:
            case Skin24Id:
            case Skin25Id:
            case Skin26Id:
            case Skin27Id:
            case Skin28Id:
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(packId), true);
                ShopCharacter.instance.buying = false;
                break;

            case StackOfCoinsId:
            case PileOfCoinsId:
            case VaultOfCoinsId:
            case SafeOfCoinsId:
            case BunchOfBucksId:
            case HeapOfBucksId:
            case CrateOfBucksId:
            case SafeOfBucksId:
                Bridge.Consume(packId);
                break;
        }
    }

    public void OnProductConsumed(bool isSuccess, string productIdentifier, string error)
    {
        if (isSuccess)
        {
            OnProcessingConsumeProduct(productIdentifier);
        }
        else
        {
            if (((error == "ON_BILLING_SETUP_FINISHED") || (error == "BILLINGHELPERR_USER_CANCELLED")) && GameData.LoadBuyingBucksFromSaveMe())
            {
                GameData.SaveBuyingBucksFromSaveMe(false);
                GameController.Instance.ResetSaveMe();
            }
            else if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_37"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_38"));
                dialog.OnComplete += OnCompleteMessage;
            }
            else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_40"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_41"));
                dialog.OnComplete += OnCompleteMessage;
            }
            else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" ||
                     error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||
                     error == "BILLING_RESPONSE_RESULT_ERROR" ||
                     error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED")
            {
                Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_35"),
                                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_36"));
                dialog.OnComplete += OnCompleteMessage;
            }
            ShopCharacter.instance.buying = false;
        }
    }
    
    static void OnProcessingConsumeProduct(string packId)
    {
        switch (packId)
        {
            // PACKS COMPRADOS CON BILLING
            case StackOfCoinsId:
            case PileOfCoinsId:
            case VaultOfCoinsId:
            case SafeOfCoinsId:                
                ShopCharacter.instance.BuyPackCoins (packId);
                ShopCharacter.instance.buying = false;
                break;
            
            case BunchOfBucksId:
            case HeapOfBucksId:
            case CrateOfBucksId:
            case SafeOfBucksId:                
                ShopCharacter.instance.BuyPackBills (packId);
                ShopCharacter.instance.buying = false;
                break;

            case PackIniId:
                ShopCharacter.instance.BuyPack(packId);
                ShopCharacter.instance.buying = false;
                break;
        }
    }
    
    private void OnBillingConnected(bool isSuccess)
    {
        Bridge.OnBillingConnected -= OnBillingConnected;
        if (isSuccess)
        {
            Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
            Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
            Bridge.RetrieveProducDetails ();
        }
    }
    
    private void OnRetriveProductsFinised(bool isSuccess) {
        Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;

        if (isSuccess)
        {
            UpdateStoreData();
        }
        else 
        {
            Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_42"),
                          Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_43"));
        }
    }
    
    private static void UpdateStoreData()
    {
        if (Bridge.IsProductPurchased(StackOfCoinsId))
        {
            Bridge.Consume(StackOfCoinsId);
        }
        
        if (Bridge.IsProductPurchased(PileOfCoinsId))
        {
            Bridge.Consume(PileOfCoinsId);
        }
        
        if (Bridge.IsProductPurchased(VaultOfCoinsId))
        {
            Bridge.Consume(VaultOfCoinsId);
        }
        
        if (Bridge.IsProductPurchased(SafeOfCoinsId))
        {
            Bridge.Consume(SafeOfCoinsId);
        }

        if (Bridge.IsProductPurchased(BunchOfBucksId))
        {
            Bridge.Consume(BunchOfBucksId);
        }

        if (Bridge.IsProductPurchased(HeapOfBucksId))
        {
            Bridge.Consume(HeapOfBucksId);
        }

        if (Bridge.IsProductPurchased(CrateOfBucksId))
        {
            Bridge.Consume(CrateOfBucksId);
        }

        if (Bridge.IsProductPurchased(SafeOfBucksId))
        {
            Bridge.Consume(SafeOfBucksId);
        }

        if (Bridge.IsProductPurchased(PackIniId))
        {
            Bridge.Consume(PackIniId);
        }

        if (Bridge.IsProductPurchased(DoubleCoinsId))
        {
            if (!GameData.LoadCoinsx2())
            {
                ShopCharacter.instance.BuyCoinsx2();   
            }
        }
        else
        {
            if (GameData.LoadCoinsx2())
            {
                ShopCharacter.instance.RefundCoinsx2();
            }
        }

        if (Bridge.IsProductPurchased(NoAdsId))
        {
            if (!GameData.LoadNoAds())
            {
                ShopCharacter.instance.BuyNoAds();      
            }
        }
        else
        {
            if (GameData.LoadNoAds())
            {
                ShopCharacter.instance.RefundNoAds();
            }
        }

        if (Bridge.IsProductPurchased(PackSkinsId))
        {
            if (!GameData.LoadUnlockAllSkins())
            {
                ShopCharacter.instance.BuyPack(PackSkinsId);  
            }
        }
        else
        {
            if (GameData.LoadUnlockAllSkins())
            {
                ShopCharacter.instance.RefundPack(PackSkinsId); 
            }
        }

        if (Bridge.IsProductPurchased(PackCarsId))
        {
            if (!GameData.LoadUnlockAllCars())
            {
                ShopCharacter.instance.BuyPack(PackCarsId);     
            }
        }
        else
        {
            if (GameData.LoadUnlockAllCars())
            {
                ShopCharacter.instance.RefundPack(PackCarsId);
            }
        }

        if (Bridge.IsProductPurchased(Player05Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player05Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player05Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player06Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player06Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player06Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player07Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player07Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player07Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player08Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player08Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player08Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player09Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player09Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player09Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player10Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player10Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player10Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player11Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player11Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player11Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player12Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player12Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player12Id), false); 
            }
        }

        if (Bridge.IsProductPurchased(Player13Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player13Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player13Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player13Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player13Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player13Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player14Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player14Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player14Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player14Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player14Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player14Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player15Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player15Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player15Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player15Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player15Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player15Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player16Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player16Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player16Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player16Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player16Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player16Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player17Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player17Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player17Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player17Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player17Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player17Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player18Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player18Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player18Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player18Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player18Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player18Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player19Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player19Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player19Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player19Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player19Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player19Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player20Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player20Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player20Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player20Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player20Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player20Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player21Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player21Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player21Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player21Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player21Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player21Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player22Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player22Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player22Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player22Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player22Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player22Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player23Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player23Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player23Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player23Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player23Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player23Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player24Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player24Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player24Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player24Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player24Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player24Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player25Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player25Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player25Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player25Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player25Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player25Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player26Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player26Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player26Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player26Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player26Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player26Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player27Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player27Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player27Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player27Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player27Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player27Id));   
            }
        }

        if (Bridge.IsProductPurchased(Player28Id))
        {
            if (!GameData.LoadUnlockCar(GetPlayerIndex(Player28Id)))
            {
                ShopCharacter.instance.UnlockCar(GetPlayerIndex(Player28Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockCar(GetPlayerIndex(Player28Id)) && !GameData.LoadUnlockCarBox(GetPlayerIndex(Player28Id)))
            {
                ShopCharacter.instance.RefundCar(GetPlayerIndex(Player28Id));   
            }
        }

        if (Bridge.IsProductPurchased(Skin13Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin13Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin13Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin13Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin13Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin13Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin14Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin14Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin14Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin14Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin14Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin14Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin15Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin15Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin15Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin15Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin15Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin15Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin16Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin16Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin16Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin16Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin16Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin16Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin17Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin17Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin17Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin17Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin17Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin17Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin18Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin18Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin18Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin18Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin18Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin18Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin19Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin19Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin19Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin19Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin19Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin19Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin20Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin20Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin20Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin20Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin20Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin20Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin21Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin21Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin21Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin21Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin21Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin21Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin22Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin22Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin22Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin22Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin22Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin22Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin23Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin23Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin23Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin23Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin23Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin23Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin24Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin24Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin24Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin24Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin24Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin24Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin25Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin25Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin25Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin25Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin25Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin25Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin26Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin26Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin26Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin26Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin26Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin26Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin27Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin27Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin27Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin27Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin27Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin27Id));
            }
        }

        if (Bridge.IsProductPurchased(Skin28Id))
        {
            if (!GameData.LoadUnlockSkin(GetSkinIndex(Skin28Id)))
            {
                ShopCharacter.instance.UnlockSkin(GetSkinIndex(Skin28Id), false);  
            }
        }
        else
        {
            if (GameData.LoadUnlockSkin(GetSkinIndex(Skin28Id)) && !GameData.LoadUnlockSkinBox(GetSkinIndex(Skin28Id)))
            {
                ShopCharacter.instance.RefundSkin(GetSkinIndex(Skin28Id));
            }
        }
    }

    void OnCompleteMessage(bool result)
    {
        if (GameData.LoadBuyingBucksFromSaveMe())
        {
            GameData.SaveBuyingBucksFromSaveMe(false);
            GameController.Instance.ResetSaveMe();
        }
    }

    public static string GetPlayerId(int nplayer)
    {
        switch (nplayer)
        {
            case 4:
                return Player05Id;
            case 5:
                return Player06Id;
            case 6:
                return Player07Id;
            case 7:
                return Player08Id;
            case 8:
                return Player09Id;
            case 9:
                return Player10Id;
            case 10:
                return Player11Id;
            case 11:
                return Player12Id;
            case 12:
                return Player13Id;
            case 13:
                return Player14Id;
            case 14:
                return Player15Id;
            case 15:
                return Player16Id;
            case 16:
                return Player17Id;
            case 17:
                return Player18Id;
            case 18:
                return Player19Id;
            case 19:
                return Player20Id;
            case 20:
                return Player21Id;
            case 21:
                return Player22Id;
            case 22:
                return Player23Id;
            case 23:
                return Player24Id;
            case 24:
                return Player25Id;
            case 25:
                return Player26Id;
            case 26:
                return Player27Id;
            case 27:
                return Player28Id;
        }
        
        return string.Empty;
    }

    public static string GetSkinId(int nskin)
    {
        switch (nskin)
        {
            case 12:
                return Skin13Id;
            case 13:
                return Skin14Id;
            case 14:
                return Skin15Id;
            case 15:
                return Skin16Id;
            case 16:
                return Skin17Id;
            case 17:
                return Skin18Id;
            case 18:
                return Skin19Id;
            case 19:
                return Skin20Id;
            case 20:
                return Skin21Id;
            case 21:
                return Skin22Id;
            case 22:
                return Skin23Id;
            case 23:
                return Skin24Id;
            case 24:
                return Skin25Id;
            case 25:
                return Skin26Id;
            case 26:
                return Skin27Id;
            case 27:
                return Skin28Id;
        }

        return string.Empty;
    }

    public static int GetPlayerIndex(string playerId)
    {
        switch (playerId)
        {
            case Player05Id:
                return 4;
            case Player06Id:
                return 5;
            case Player07Id:
                return 6;
            case Player08Id:
                return 7;
            case Player09Id:
                return 8;
            case Player10Id:
                return 9;
            case Player11Id:
                return 10;
            case Player12Id:
                return 11;
            case Player13Id:
                return 12;
            case Player14Id:
                return 13;
            case Player15Id:
                return 14;
            case Player16Id:
                return 15;
            case Player17Id:
                return 16;
            case Player18Id:
                return 17;
            case Player19Id:
                return 18;
            case Player20Id:
                return 19;
            case Player21Id:
                return 20;
            case Player22Id:
                return 21;
            case Player23Id:
                return 22;
            case Player24Id:
                return 23;
            case Player25Id:
                return 24;
            case Player26Id:
                return 25;
            case Player27Id:
                return 26;
            case Player28Id:
                return 27;
        }
        
        return -1;
    }

    public static int GetSkinIndex(string skinId)
    {
        switch (skinId)
        {
            case Skin13Id:
                return 12;
            case Skin14Id:
                return 13;
            case Skin15Id:
                return 14;
            case Skin16Id:
                return 15;
            case Skin17Id:
                return 16;
            case Skin18Id:
                return 17;
            case Skin19Id:
                return 18;
            case Skin20Id:
                return 19;
            case Skin21Id:
                return 20;
            case Skin22Id:
                return 21;
            case Skin23Id:
                return 22;
            case Skin24Id:
                return 23;
            case Skin25Id:
                return 24;
            case Skin26Id:
                return 25;
            case Skin27Id:
                return 26;
            case Skin28Id:
                return 27;
        }
        
        return -1;
    }

    public static void ResetAdvertisingTimer()
    {
        totalTime = 0f;
    }

    public static void UpdateAddRaces()
    {
        addRaces++;
    }

    public static void RasetAddRaces()
    {
        addRaces = 0;
    }

    public static int GetAddRaces()
    {
        return addRaces;
    }

    private void ShowPromotion()
    {
        if (isiOSorAndroid && !GameData.LoadTutorial() && !GameData.LoadNoAds())
        {
            Bridge.showHZInterstitialAd("main-menu");
            bridge.logEventGoogleAnalytics("Ads", "InitialAd", GUIController.instance.GetActivePanelName());
            totalTime = 0f;
        }
    }

    void InterstitialAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(true);
            } 
            if (Application.platform == RuntimePlatform.Android)
            {
                GUIController.instance.DisableMailBtt();
            }
        }
        else if (state.Equals("hide"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(false);
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                StartCoroutine("EnableMailBtt");
            }

            Bridge.fetchHZInterstitialAd(tag);
        }
    }

    void VideoAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(true);
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                GUIController.instance.DisableMailBtt();
            }
        }
        else if (state.Equals("hide"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(false);
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                StartCoroutine("EnableMailBtt");
            }

            Bridge.fetchHZVideoAd(tag);
        }
    }

    void IncentivizedAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(true);
            }
        }
        else if (state.Equals("hide"))
        {
            if (GameData.LoadSound())
            {
                AudioListenerPause(false);
            }
            Bridge.fetchHZIncentivizedAd(tag);
        }
        else if (state.Equals("failed"))
        {
            Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"),
                          Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
        }
        else if (state.Equals("incentivized_result_complete"))
        {
            if (GUIController.instance.IsPanelSaveMe())
            {
                GUICallbacks.instance.OnGPSaveMeVideoComplete();
            }
            else if (GUIController.instance.IsPanelIni())
            {
                ShopCharacter.instance.UseFreeBox();
            }
            else
            {
                SoundManager.Instance.PlayingSound("BuyClic", false, Vector3.zero);
                ShopCharacter.instance.AddCoins(ShopCharacter.instance.freeCoins);
            }
        }
        else if (state.Equals("incentivized_result_incomplete"))
        {
            if (GUIController.instance.IsPanelSaveMe())
            {
                GameController.Instance.ResetSaveMe();
            }
        }
    }

    public static void AudioListenerPause(bool pause)
    {
        if (pause)
        {
            AudioListener.volume = 0;
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.volume = 1;
            AudioListener.pause = false;
        }
    }

    public static bool FirstTimeNewVersion()
    {
        return (bundleVersion != GameData.LoadBundleVersion() && GameData.LoadBundleVersion() != string.Empty);
    }

    public static void UpdateToNewVersion()
    {
        GameData.SaveBundleVersion(bundleVersion);
    }

    IEnumerator EnableMailBtt()
    {
        yield return 0;
        GUIController.instance.EnableMailBtt();
    }
}
