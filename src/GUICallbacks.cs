/*
 * Turns button presses from the menus, shop, in-game HUD and options into calls on the shared
 * singletons: GUIController for panels and effects, ShopCharacter for purchases and upgrades,
 * GameController and GameAttribute for run state, GameData for saved values, and the bridge for
 * store, analytics, sharing and links. Most handlers do nothing until PatternSystem reports
 * loading complete, so early taps are dropped rather than queued. Awake publishes the static
 * instance and caches whether the platform is Android or iOS, which the save-me flow reads.
 * Opening a main panel stamps the current time so sub-tab handlers can skip clicks from that same
 * frame.
 */
using UnityEngine;
using I2.Loc;
using System;


public class GUICallbacks : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts can reach it only after this component has woken; a later
	/// instance replaces the earlier one.
	/// </summary>
	public static  GUICallbacks instance;
	/// <summary>
	/// Read only by OnClickGPSaveMe, where on other platforms a player without enough bills is
	/// saved at no cost.
	/// </summary>
	private bool isiOSorAndroid;
	/// <summary>
	/// Written by OnClickOpenPlayer, OnClickOpenMission, OnClickOpenShop and OnClickOpenShopIni,
	/// and compared with Time.time by ClicOnDownbarIni.
	/// </summary>
	private float clicIniDB; //Clic en algún botón de la barra de abajo en el ini

	/// <summary>
	/// Instance used for analytics logging; store, mail, share and link calls go through static
	/// members of AlleTro.Bridge instead.
	/// </summary>
	public AlleTro.Bridge bridge;

	void Awake()
	{
		instance = this;
		isiOSorAndroid = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
	}
	void Start () 
	{
		// Applies the saved sound setting at start-up so the listener's pause state matches it;
		// OnClickSound then flips both together.
		if (GameData.LoadSound () == false) 
		{
			AppEventHandler.AudioListenerPause(true);
		}
	}

	public void OnClickMMChangeLanguage()
	{
		// Cycles to the next language and wraps at the end; with languages A, B, C and C current,
		// index 2 becomes 3, which is out of range, so it returns to 0 and A. If the current
		// language is not in the list, IndexOf gives -1, which becomes 0.
		int langInd = LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage);
		langInd++;
		if (langInd >= LocalizationManager.GetAllLanguages().Count)
		{
			langInd = 0;
		}
		LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[langInd];
		GUIController.instance.language.text = LocalizationManager.CurrentLanguage;
	}
	
	public void OnClickMMReplayVideo() {
	}
	
	public void OnClickMMBuyCar() {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// The pressed button's parent must carry a GUIGrid; whichever element that grid has in
			// focus is what gets bought.
			ShopCharacter.instance.BuyCar (UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement());
		}
	}
	public void OnClickMMBuySkin() {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.BuySkin (UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement());
		}
	}
	public void OnClickMMBuyMission() {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// The mission slot comes from which of the three buyMissionButtons was pressed; any
			// other button buys nothing.
			if (UIButton.current.gameObject == GUIController.instance.buyMissionButtons[0].gameObject)
			{
				ShopCharacter.instance.BuyMission(0);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyMissionButtons[1].gameObject)
			{
				ShopCharacter.instance.BuyMission(1);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyMissionButtons[2].gameObject)
			{
				ShopCharacter.instance.BuyMission(2);
			}
		}
	}
	public void OnClickMMUpgradeNitro () {
		if (PatternSystem.instance.GetLoadingComplete ())
		{
			// The upgrade bar and spark effect play only when ShopCharacter reports the upgrade
			// succeeded.
			if (ShopCharacter.instance.UpgradeNitro()) {
				GUIController.instance.UpdateUpgradeBars("Nitro");
				GUIController.instance.NitroSpark();
			}
		}
	}
	public void OnClickMMUpgradeMagnet () {
		if (PatternSystem.instance.GetLoadingComplete ())
		{
			if (ShopCharacter.instance.UpgradeMagnet()) {
				GUIController.instance.UpdateUpgradeBars("Magnet");
				GUIController.instance.MagnetSpark();
			}
		}
	}
	public void OnClickMMUpgradeMultScore () {
		if (PatternSystem.instance.GetLoadingComplete ())
		{
			if (ShopCharacter.instance.UpgradeMultScore()) {
				GUIController.instance.UpdateUpgradeBars("MultScore");
				GUIController.instance.MultSpark();
			}
		}
	}

	public void OnClickMMBuyBox () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// The reward panel opens only when the box purchase returns true.
			if (ShopCharacter.instance.BuyBox()) {
				GUIController.instance.OpenPanelReward (GUIController.RewardType.Box);
			}
		}
	}
	public void OnClickMMOpenBoxInfo () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.OpenPanelBuyBoxInfo ();
		}
	}
	public void OnClickMMCloseBoxInfo () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.ClosePanelBuyBoxInfo ();
		}
	}
	public void OnClickMMCloseNews () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.ClosePanelNews ();
		}
	}

	//In Store
	public void OnClickMMBuyImpulse () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// The spark effect plays whatever BuyImpulse did, because no result is checked here;
			// the same holds for the shield and full-multiply purchases below.
			ShopCharacter.instance.BuyImpulse ();
			GUIController.instance.ImpulseSpark ();
		}
	}
	public void OnClickMMBuyShield () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.BuyShield();
			GUIController.instance.ShieldSpark ();
		}
	}
	public void OnClickMMBuyFullMultiply () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.BuyFullMultiply();
			GUIController.instance.FullMultSpark();
		}
	}
	public void OnClickMMFreeCoins () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			bridge.logEventGoogleAnalytics("Free Coins", "Pressed");
			ShopCharacter.instance.FreeCoins ();
		}
	}
	public void OnClickMMFreeBox () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			bridge.logEventGoogleAnalytics("Free Box", "Pressed");
			ShopCharacter.instance.FreeBox ();
		}
	}
	public void OnClickMMNoAds () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// The buying flag is raised before each store purchase request made from this class.
			ShopCharacter.instance.buying = true;
			AlleTro.Bridge.buyProduct (AppEventHandler.NoAdsId);
		}
	}
	
	public void OnClickPlay () {
		// Play starts only when both the selected car and skin are unlocked; otherwise the tap is
		// ignored.
		if (PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.IsCurrentPlayerUnlocked() && ShopCharacter.instance.IsCurrentSkinUnlocked())
		{
			if (AppEventHandler.FirstTimeNewVersion())
			{
				// The news panel is opened before Play is called, on the first run of a new
				// version.
				GUIController.instance.OpenPanelNews();
			}
			GUIController.instance.cameraScore.SetActive(false);
			GUIController.instance.Play ();
		}
	}
	
	public void OnClickSound () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// Toggles the saved flag and writes it to disk immediately, then inverts the
			// listener's current pause state; the two stay in step only because Start aligned
			// them.
			GameData.SaveSound(!GameData.LoadSound());
			GameData.SaveToDisk();
			AppEventHandler.AudioListenerPause(!AudioListener.pause);
			GUIController.instance.UpdateSoundBtt();
		}
	}

	/// <summary>
	/// Not gated on loading, so the promotion link opens even while patterns are still loading.
	/// </summary>
	public void OnClickMMCrossPromotionUp () {
		bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconUpCrossPromotion(), "First Icon");
		AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconUpCrossPromotion());
	}

	public void OnClickMMCrossPromotionDown () {
		bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconDownCrossPromotion(), "Second Icon");
		AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconDownCrossPromotion());
	}

	public void OnClickOMLeaderboard () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			if (AppEventHandler.IsPlayerGameCenterAuthenticated())
			{
				AlleTro.Bridge.showLeaderboard(AppEventHandler.LeaderboardId);
			}
			else
			{
				// Without an authenticated player a confirm dialog is shown instead;
				// OnDialogComplete handles the answer.
				Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_44"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_45"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
				dialog.OnComplete += OnDialogComplete;
			}
		}
	}

	void OnDialogComplete(bool result)
	{
		// Only a positive answer stores the leaderboard flag and starts the game center manager; a
		// negative one does nothing.
		if(result)
		{
			GameData.SaveShowingLeaderboard (true);
			AlleTro.Bridge.initGameCenterManager ();
		}
	}

	public void OnClickOMRateUs () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			UniRate.Instance.RateIfNetworkAvailable ();
		}
	}

	public void OnClickMail () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			string to = "wellanor.games@gmail.com";
			// The subject is the localized term followed by the bundle version in parentheses.
			string subject = Missions.instance.GetLanguageSource().GetTermTranslation ("TEXTOS/TEXTO_39") + " (ANDROID - V" + AppEventHandler.bundleVersion + ")";
			AlleTro.Bridge.sendMail(subject, to);
		}
	}

	public void OnClickOMRestore () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// The wait panel is opened before the restore request is sent.
			GUIController.instance.OpenPanelWait();
			AlleTro.Bridge.restorePurchases();
		}
	}

	public void OnClickGPOpenConsumibles () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.OpenPanelConsumibles();
		}
	}
	public void OnClickGPCloseConsumibles () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.ClosePanelConsumibles();
		}
	}

	public void OnClickGPUseImpulse () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.UseImpulse();
		}
	}
	public void OnClickGPUseShield () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// Because && binds tighter than ||, the shield is used outside the tutorial, or inside
			// it only at the shield step once PassedBeginningStep2 is true.
			if (!GameController.Instance.IsDoingTutorial () || GameController.Instance.tutorialStep == GameController.Instance.GetTutorialStepInd("shield") && GameController.Instance.PassedBeginningStep2())
				GUIController.instance.UseShield();
		}
	}
	public void OnClickGPUseFullMultiply () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.UseFullMultiply();
		}
	}

	public void OnClickGPSuspend () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// Suspending needs a running game with lives left; it mutes all audio by setting the
			// volume to 0, and resuming sets it back to 1.
			if (GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0)
			{
				AudioListener.volume = 0;
				GameAttribute.gameAttribute.Pause();
				GameAttribute.gameAttribute.suspended = true;
				bridge.logScreenGoogleAnalytics("Pause");
			}
		}
	}

	public void OnClickGPResumeSuspend () {
		// The suspended flag is cleared before delegating, so it is cleared even when
		// OnClickGPResume is skipped because loading is not complete.
		GameAttribute.gameAttribute.suspended = false;
		OnClickGPResume ();
	}

	public void OnClickGPPause () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			if (GameController.Instance.IsPlaying() && GameAttribute.gameAttribute.life > 0)
			{
				GUIController.instance.Pause();
			}
		}
	}

	public void OnClickGPResume () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// Resume is given GameController's resumeTime as its delay.
			GUIController.instance.Resume(GameController.Instance.resumeTime);
			AudioListener.volume = 1;
		}
	}

	public void OnClickGPSaveMe () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// Saved bills and bills collected in this run are pooled. With 3 saved, 4 in the run
			// and a cost of 5, the total is 7, which covers it; saved bills are spent first, so
			// the saved count goes to 0 and the run count drops by 5 minus 3, leaving 2.
			if (GameData.LoadBill() + GameAttribute.gameAttribute.bill >= GameController.Instance.GetSaveMeCost())
			{
				int bill = GameData.LoadBill();
				if (bill >= GameController.Instance.GetSaveMeCost())
				{
					bill -= GameController.Instance.GetSaveMeCost();
					GameData.SaveBill(bill);
				}
				else
				{
					GameData.SaveBill(0);
					GameAttribute.gameAttribute.bill -= GameController.Instance.GetSaveMeCost() - bill;
				}
				// The analytics event is sent only for a non-zero cost, labelled by whether a boss
				// is on scene plus the game level.
				if (GameController.Instance.GetSaveMeCost() > 0)
				{
					bridge.logEventGoogleAnalytics("SaveMe", (BossManager.Instance.BossIsOnScene ? "Boss" : "Level") + BossManager.Instance.GameLevel.ToString(), "Bucks" + GameController.Instance.GetSaveMeCost());
				}
				GUIController.instance.SaveMeOff();
				GameController.Instance.SaveMe();
				// Saved only on the paid path, after the bills have been changed.
				GameData.SaveToDisk();
			}
			else if (!isiOSorAndroid)
			{
				// On platforms other than Android and iOS a player who cannot pay is saved anyway,
				// and nothing is deducted.
				GUIController.instance.SaveMeOff();
				GameController.Instance.SaveMe();
			}
			else
			{
				// On mobile the countdown is paused, and billFalta is the shortfall; for example,
				// a cost of 8 with 5 bills held gives 3.
				GameController.Instance.PauseSaveMeCountDown();
				int bills = GameData.LoadBill() + GameAttribute.gameAttribute.bill;
				int billFalta = GameController.Instance.GetSaveMeCost() - bills;
				string[] productsBills = {AppEventHandler.BunchOfBucksId, AppEventHandler.HeapOfBucksId, AppEventHandler.CrateOfBucksId};
				// Packs are checked in the listed order, and only the first one whose amount,
				// added to the bills held, covers the cost is offered; the break ends the loop
				// after that single dialog.
				for (int i = 0; i < productsBills.Length; i++)
				{
					if (bills + ShopCharacter.instance.buyBillsAmount[i] >= GameController.Instance.GetSaveMeCost())
					{
						if(AlleTro.Bridge.IsStoreLoaded==true && AlleTro.Bridge.IsConnected== true)
						{
							Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + billFalta.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + ShopCharacter.instance.buyBillsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + AlleTro.Bridge.getProductLocalizedPrice(productsBills[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
							// The chosen product id is stored so OnBuyMoreCoinsDialogComplete can
							// buy the same pack later.
							GameData.SavePackageToBuy(productsBills[i]);
							dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
							break;
						}
						else
						{
							// When the store is not loaded or there is no connection, a store load
							// is requested and an information dialog is shown; closing it resets
							// the save-me state.
							AlleTro.Bridge.loadStore();
							Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + billFalta.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
							dialog.OnComplete += OnCompleteMessage;
							break;
						}
						
					}
				}
			}
		}
	}

	public void OnClickGPSaveMeVideo () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// The save is applied later through OnGPSaveMeVideoComplete, which is not gated on
			// loading.
			ShopCharacter.instance.FreeSaveMe();
		}
	}
	
	public void OnGPSaveMeVideoComplete () {
		bridge.logEventGoogleAnalytics("SaveMe", (BossManager.Instance.BossIsOnScene ? "Boss" : "Level") + BossManager.Instance.GameLevel.ToString(), "Video");
		GUIController.instance.SaveMeOff();
		GameController.Instance.SaveMe();
		// The panel is turned off before SaveMe, and ResetSaveMe runs last.
		GameController.Instance.ResetSaveMe();
	}

	void OnBuyMoreCoinsDialogComplete(bool result)
	{
		if(result)
		{
			ShopCharacter.instance.buying = true;
			// Marks that this purchase came from the save-me flow before buying the pack stored by
			// OnClickGPSaveMe; declining resets the save-me state instead.
			GameData.SaveBuyingBucksFromSaveMe(true);
			AlleTro.Bridge.buyProduct (GameData.LoadPackageToBuy());
		}
		else
		{
			GameController.Instance.ResetSaveMe();
		}
	}

	void OnCompleteMessage(bool result)
	{
		// The dialog's result is ignored, so any way of closing it resets the save-me state.
		GameController.Instance.ResetSaveMe();
	}

	public void OnClickGPHome () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			GUIController.instance.Home();
		}
	}

	public void OnClickGPBack () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// The score camera is hidden and the start panel opened before the run is ended.
			GUIController.instance.cameraScore.SetActive(false);
			GUIController.instance.OpenPanelIni ();
			GameController.Instance.EndPlaying();
		}
	}

	public void OnClickGPShare () {
		if (PatternSystem.instance.GetLoadingComplete())	
		{
			// The distance is cut to an integer by the cast, so 1234.9 is shared as 1234.
			int distance = (int)GameAttribute.gameAttribute.distance;
			AlleTro.Bridge.startShareIntent(Missions.instance.GetLanguageSource().GetTermTranslation ("TEXTOS/TEXTO_67"), Missions.instance.GetLanguageSource().GetTermTranslation ("TEXTOS/TEXTO_68") + distance + Missions.instance.GetLanguageSource().GetTermTranslation ("TEXTOS/TEXTO_69"));
		}
	}
	
	//In Store
	public void OnClickGPCoinsx2 () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.buying = true;
			AlleTro.Bridge.buyProduct (AppEventHandler.DoubleCoinsId);
		}
	}
	public void OnClickPackCoins () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.buying = true;
			// The pack is chosen by which of the four buyCoinsButtons was pressed; the buying flag
			// is already set even when none matches.
			if (UIButton.current.gameObject == GUIController.instance.buyCoinsButtons[0])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.StackOfCoinsId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyCoinsButtons[1])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.PileOfCoinsId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyCoinsButtons[2])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.VaultOfCoinsId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyCoinsButtons[3])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.SafeOfCoinsId);
			}
		}
	}
	public void OnClickPackBills () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.buying = true;
			// Same button-to-product mapping as the coin packs, using buyBillsButtons and the
			// bucks products.
			if (UIButton.current.gameObject == GUIController.instance.buyBillsButtons[0])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.BunchOfBucksId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyBillsButtons[1])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.HeapOfBucksId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyBillsButtons[2])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.CrateOfBucksId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.buyBillsButtons[3])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.SafeOfBucksId);
			}
		}
	}
	public void OnClickPack () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.buying = true;
			// Banners 0 and 3 both buy the same pack.
			if (UIButton.current.gameObject == GUIController.instance.bannersBtt[0] || UIButton.current.gameObject == GUIController.instance.bannersBtt[3])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.PackIniId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.bannersBtt[1])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.PackSkinsId);
			}
			else if (UIButton.current.gameObject == GUIController.instance.bannersBtt[2])
			{
				AlleTro.Bridge.buyProduct (AppEventHandler.PackCarsId);
			}
		}
	}
	public void OnClickOpenIni () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			GUIController.instance.OpenPanelIni();
		}
	}
	
	//Abajo de la pantalla, inicio
	public void OnClickOpenPlayer () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			GUIController.instance.OpenPanelPlayer();
			// Stamps the time in the same frame the player panel opens, so the sub-tab handlers
			// ignore a click from that frame.
			clicIniDB = Time.time;
		}
	}
	public void OnClickOpenPlayerSkin () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// Opens the skin tab only when it is not already showing and no main panel was opened
			// in this frame; the other sub-tab handlers follow the same rule.
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelSkin())
			{
				GUIController.instance.OpenPanelSkin ();
			}
		}
	}
	public void OnClickOpenPlayerCar () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelCar())
			{
				GUIController.instance.OpenPanelCar ();
			}
		}
	}
	public void OnClickOpenPlayerUpgrades () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelUpgrades())
			{
				GUIController.instance.OpenPanelUpgrades ();
			}
		}
	}

	public void OnClickOpenMission () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			GUIController.instance.OpenPanelMission();
			clicIniDB = Time.time;
		}
	}
	public void OnClickOpenMissionGP () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionGP())
			{
				GUIController.instance.OpenPanelMissionGP ();
			}
		}
	}
	public void OnClickOpenMissionDaily () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionDaily())
			{
				GUIController.instance.OpenPanelMissionDaily ();
			}
		}
	}
	public void OnClickOpenMissionCollect () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionCollect())
			{
				GUIController.instance.OpenPanelMissionCollect ();
			}
		}
	}

	public void OnClickOpenShop () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			// The shop opens with true here and with false from OnClickOpenShopIni; both stamp the
			// click time.
			GUIController.instance.OpenPanelShop(true);
			clicIniDB = Time.time;
		}
	}	
	public void OnClickOpenShopIni () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			GUIController.instance.OpenPanelShop(false);
			clicIniDB = Time.time;
		}
	}
	public void OnClickOpenShopCoins () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelCoins())
			{
				GUIController.instance.OpenPanelCoins ();
			}
		}
	}
	public void OnClickOpenShopBills () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelBills())
			{
				GUIController.instance.OpenPanelBills ();
			}
		}
	}
	public void OnClickOpenShopConsum () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelBuyConsum())
			{
				GUIController.instance.OpenPanelBuyConsum ();
			}
		}
	}
	public void OnClickOpenShopBox () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			if (!ClicOnDownbarIni() && !GUIController.instance.IsPanelBuyBox())
			{
				GUIController.instance.OpenPanelBuyBox ();
			}
		}
	}

	public void OnClickOpenOptions () {
		if (PatternSystem.instance.GetLoadingComplete())
		{
			GUIController.instance.OpenPanelOptions ();
		}
	}

	//Redes sociales
	
	public void OnClickFacebookButton () {
		// The link goes to the installed app when GUIController reports it present, and otherwise
		// to the web page.
		if (GUIController.instance.facebookInstalled)
		{
			AlleTro.Bridge.openUrl ("fb://facewebmodal/f?href=https://www.facebook.com/wellanorgames");
		}
		else
		{
			AlleTro.Bridge.openUrl ("https://www.facebook.com/wellanorgames");
		}
		// The link opens whatever the network state, but the reward flag is set, and the button
		// disabled, only when the device reports carrier or local network reachability; otherwise
		// the flag is cleared.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			GUIController.instance.socialNetworkReward = true;
			GUIController.instance.DisableFacebookButton();
			bridge.logEventGoogleAnalytics("Facebook", "Pressed");
		}
		else
		{
			GUIController.instance.socialNetworkReward = false;
		}
	}
	public void OnClickTwitterButton () {
		if (GUIController.instance.twitterInstalled)
		{
			AlleTro.Bridge.openUrl ("twitter://user?user_id=1000000000");
		}
		else
		{
			AlleTro.Bridge.openUrl ("https://twitter.com/wellanorgames");
		}
		// The same reachability rule as the first social button: reward and disable only when the
		// device can reach a network.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			GUIController.instance.socialNetworkReward = true;
			GUIController.instance.DisableTwitterButton();
			bridge.logEventGoogleAnalytics("Twitter", "Pressed");
		}
		else
		{
			GUIController.instance.socialNetworkReward = false;
		}
	}
	public void OnClickGoogleButton () {
		if (GUIController.instance.googlePlusInstalled)
		{
			AlleTro.Bridge.openUrl ("https://plus.google.com/100000000000000000000/posts");
		}
		else
		{
			AlleTro.Bridge.openUrl ("https://plus.google.com/100000000000000000000/posts");
		}
		// The same reachability rule again; with no reachable network the reward flag is cleared
		// and the button stays enabled.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			GUIController.instance.socialNetworkReward = true;
			GUIController.instance.DisableGooglePlusButton();
			bridge.logEventGoogleAnalytics("Google Plus", "Pressed");
		}
		else
		{
			GUIController.instance.socialNetworkReward = false;
		}
	}
	bool ClicOnDownbarIni () {
		// Time.time does not change during a frame, so this is true only for clicks handled in the
		// same frame as the last main-panel open.
		return clicIniDB == Time.time;
	}

}
