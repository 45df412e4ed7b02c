using UnityEngine;
using System.Collections;
using I2.Loc;

/// <summary>
/// The other half of GUIController: its panels and widgets (set in the scene), opening and
/// closing the panels and their tabs, the labels of totals and amounts, and the run's panels
/// (game, pause and resume countdown, save me, score).
/// </summary>
public partial class GUIController : MonoBehaviour
{
		public enum RewardType { Box };

		public static GUIController instance;

		public AlleTro.Bridge bridge;

		#region FIELDS
		// TOP-LEVEL PANELS (only one open at a time)
		public GameObject panelIni, panelPlayer, panelMission, panelShop, panelOptions;
		public GameObject panelGame, panelPause, panelSaveMe, panelScore, panelReward;
		// OVERLAYS
		public GameObject panelNews, panelWait, panelBuyBoxInfo, panelConsumibles;
		public float waitTime = 3f;

		// MAIN MENU
		public UILabel totalCoins, totalBills, highScore;
		public UIButton freeBoxBtt;
		public GameObject[] bannersBtt;			// 0 and 3: starter pack, 1: all skins, 2: all bikes
		public GameObject pedestal3D;
		public GameObject cameraScore;

		// PLAYER PANEL: tabs
		public GameObject panelSkin, panelCar, panelUpgrades;
		public GameObject buySkinBtt, buyCarBtt, buyUpgradeBtt;
		public GameObject skinSpark, carSpark, upgradeSpark;
		// bikes and skins: one entry per card
		public UILabel[] carNames, carPrices, skinNames, skinPrices;
		public UISprite[] carCoinPrices, carBillPrices, skinCoinPrices, skinBillPrices;
		public int carPriceAnchorLeft, carPriceAnchorRight, skinPriceAnchorLeft, skinPriceAnchorRight;
		public string playerBttSpriteYou, playerBttSpriteUnlock, playerBttSpriteLock;
		public string textBuy = "+ BUY";
		// upgrades
		public GameObject[] nitroBars, magnetBars, multBars;
		public GameObject nitroSpark, magnetSpark, multSpark;
		public UIButton nitroButton, magnetButton, multScoreButton;
		public UILabel nitroPrice, magnetPrice, multScorePrice;
		public UISprite nitroCoinPrice, nitroBillPrice, magnetCoinPrice, magnetBillPrice, multScoreCoinPrice, multScoreBillPrice;
		public int nitroPriceLeft, nitroPriceRight, magnetPriceLeft, magnetPriceRight, multScorePriceLeft, multScorePriceRight;
		public Color nitroPriceColor = Color.white, magnetPriceColor = Color.white, multScorePriceColor = Color.white;
		public UISprite[] itemBacks;
		public GameObject[] items3D;

		// MISSION PANEL: tabs
		public GameObject panelMissionGP, panelMissionDaily, panelMissionCollect;
		public GameObject buyMissionGpBtt, buyMissionDailyBtt, buyMissionCollectBtt;
		public GameObject gpSpark, dailySpark, weeklySpark;
		public GameObject missionTitleMM, missionTitleTextMM, missionTitleText2MM, progressBarMissionsMM;
		public UISprite[] backMissionMM;
		// the three missions of the group
		public UILabel[] missionTextsMM, missionProgressMM;
		public UISprite[] missionStarsMM;
		public string missionStarOnSprite, missionStarOffSprite;
		public UIButton[] buyMissionButtons;

		// SHOP PANEL: tabs
		public GameObject panelCoins, panelBills, panelBuyConsum, panelBuyBox;
		public GameObject buyCoinsBtt, buyBillsBtt, buyConsumBtt, buyBoxBtt;
		public GameObject coinsSpark, billsSpark, consumSpark, boxSpark;
		public GameObject[] buyCoinsButtons, buyBillsButtons;
		// consumables: their amount labels (shop and run) and sparks
		public UILabel[] impulseAmounts, shieldAmounts, fullMultiplyAmounts;
		public GameObject impulseSpark, shieldSpark, fullMultSpark;

		// OPTIONS PANEL
		public UILabel language;
		public UIButton soundBtt;
		public string soundOnSprite, soundOffSprite;
		public UIButton mailBtt, facebookBtt, twitterBtt, googlePlusBtt;
		public bool facebookInstalled, twitterInstalled, googlePlusInstalled;
		[HideInInspector]
		public bool socialNetworkReward;

		// RUN: game, pause, save me, score
		public UILabel distance, runBills, resumeCountDown;
		public UILabel saveMeCost, saveMeTime;
		public UILabel scoreDistance, scoreHighScore;

		// REWARD PANEL
		public UILabel rewardName, rewardAmount;
		public UISprite rewardSprite;
		public string[] rewardSprites;			// one per ShopCharacter.BoxItem

		bool resuming = false;
		float resumeTimeLeft;
		#endregion

		void Awake ()
		{
				instance = this;
		}

		void Start ()
		{
				OpenPanelIni ();
				SetHighScore (GameData.LoadHighScore ());
				UpdateSoundBtt ();
				language.text = LocalizationManager.CurrentLanguage;
				ShowBanner ();
		}

		#region PANELS
		GameObject[] TopPanels ()
		{
				return new GameObject[] { panelIni, panelPlayer, panelMission, panelShop, panelOptions, panelGame, panelPause, panelSaveMe, panelScore, panelReward };
		}

		// A top-level panel opening also closes the consumables and stops a resume countdown.
		private void HideAll ()
		{
				StopResume ();
				foreach (GameObject panel in TopPanels ()) {
						panel.SetActive (false);
				}
				panelConsumibles.SetActive (false);
		}

		public string GetActivePanelName ()
		{
				foreach (GameObject panel in TopPanels ()) {
						if (panel.activeSelf) {
								return panel.name;
						}
				}
				return string.Empty;
		}

		// Only the open tab's button tween (and spark) plays; the others are reset and stopped.
		void PlayTab (int open, params GameObject[] tabs)
		{
				for (int i = 0; i < tabs.Length; i++) {
						TweenPosition tween = tabs [i].GetComponent<TweenPosition> ();
						tween.ResetToBeginning ();
						if (i == open) {
								tween.PlayForward ();
						} else {
								tween.enabled = false;
						}
				}
		}

		void ShowTab (int open, params GameObject[] panels)
		{
				for (int i = 0; i < panels.Length; i++) {
						panels [i].SetActive (i == open);
				}
		}

		void Set3D (Vector3 position, GameObject item)
		{
				item.transform.position = position;
		}

		void Spark (GameObject spark)
		{
				spark.GetComponent<TweenPosition> ().ResetToBeginning ();
				spark.GetComponent<TweenPosition> ().PlayForward ();
		}
		#endregion

		#region PANEL_INI
		public void OpenPanelIni ()
		{
				HideAll ();
				panelIni.SetActive (true);
				UpdateTotals ();
				FreeBox ();
				bridge.logScreenGoogleAnalytics ("Main Menu");
		}

		public bool IsPanelIni ()
		{
				return panelIni.activeInHierarchy;
		}

		public void SetTotalCoins (int coins)
		{
				totalCoins.text = "" + coins;
		}

		public void SetTotalBills (int bills)
		{
				totalBills.text = "" + bills;
		}

		public void SetHighScore (int score)
		{
				highScore.text = "" + score;
		}

		void UpdateTotals ()
		{
				SetTotalCoins (GameData.LoadCoin ());
				SetTotalBills (GameData.LoadBill ());
				SetImpulseAmount (GameData.LoadImpulses ());
				SetShieldAmount (GameData.LoadShields ());
				SetFullMultiplyAmount (GameData.LoadFullMultiplys ());
		}

		// The free boxes are counted again once the reset period is over; the button is enabled
		// only while a free box can be taken.
		public void FreeBox ()
		{
				if (ShopCharacter.instance.IsFreeBoxResetTime ()) {
						ShopCharacter.instance.ResetFreeBox ();
				}
				freeBoxBtt.isEnabled = ShopCharacter.instance.IsFreeBoxAvailable ();
		}

		public void DisableFreeBoxBtt ()
		{
				freeBoxBtt.isEnabled = false;
		}

		// The starter pack is always on sale; the unlock-all packs only until they are owned.
		public void ShowBanner ()
		{
				bannersBtt [0].SetActive (true);
				bannersBtt [1].SetActive (!GameData.LoadUnlockAllSkins ());
				bannersBtt [2].SetActive (!GameData.LoadUnlockAllCars ());
				bannersBtt [3].SetActive (true);
		}

		public void OpenPanelNews ()
		{
				panelNews.SetActive (true);
				// The news are shown once per version.
				AppEventHandler.UpdateToNewVersion ();
				bridge.logScreenGoogleAnalytics ("News");
		}

		public void ClosePanelNews ()
		{
				panelNews.SetActive (false);
		}

		public void OpenPanelWait ()
		{
				panelWait.SetActive (true);
				Invoke ("ClosePanelWait", waitTime);
		}

		void ClosePanelWait ()
		{
				panelWait.SetActive (false);
		}
		#endregion

		#region PANEL_PLAYER
		public void OpenPanelPlayer ()
		{
				HideAll ();
				panelPlayer.SetActive (true);
				OpenPanelCar ();
		}

		public void OpenPanelSkin ()
		{
				GetSkinPrices ();
				ShowSkinPrices ();
				ShowSkinNames ();
				ShowTab (0, panelSkin, panelCar, panelUpgrades);
				PlayTab (0, buySkinBtt, buyCarBtt, buyUpgradeBtt);
				PlayTab (0, skinSpark, carSpark, upgradeSpark);
				bridge.logScreenGoogleAnalytics ("Skins");
		}

		public bool IsPanelSkin ()
		{
				return panelSkin.activeInHierarchy;
		}

		public void OpenPanelCar ()
		{
				GetCarPrices ();
				ShowCarPrices ();
				ShowCarNames ();
				ShowTab (1, panelSkin, panelCar, panelUpgrades);
				PlayTab (1, buySkinBtt, buyCarBtt, buyUpgradeBtt);
				PlayTab (1, skinSpark, carSpark, upgradeSpark);
				bridge.logScreenGoogleAnalytics ("Cars");
		}

		public bool IsPanelCar ()
		{
				return panelCar.activeInHierarchy;
		}
		#endregion

		#region PANEL_MISSION
		public void OpenPanelMissionDaily ()
		{
				ShowTab (1, panelMissionGP, panelMissionDaily, panelMissionCollect);
				PlayTab (1, buyMissionGpBtt, buyMissionDailyBtt, buyMissionCollectBtt);
				PlayTab (1, gpSpark, dailySpark, weeklySpark);
				bridge.logScreenGoogleAnalytics ("Daily Missions");
		}

		public bool IsPanelMissionDaily ()
		{
				return panelMissionDaily.activeInHierarchy;
		}

		public void OpenPanelMissionCollect ()
		{
				ShowTab (2, panelMissionGP, panelMissionDaily, panelMissionCollect);
				PlayTab (2, buyMissionGpBtt, buyMissionDailyBtt, buyMissionCollectBtt);
				PlayTab (2, gpSpark, dailySpark, weeklySpark);
				bridge.logScreenGoogleAnalytics ("Collect Missions");
		}

		public bool IsPanelMissionCollect ()
		{
				return panelMissionCollect.activeInHierarchy;
		}

		// The three missions of the current group: text, progress (n / goal), a star when done
		// and the skip button while not done.
		public void UpdateMissions ()
		{
				int first = Missions.instance.GetFirstMissionInGroup ();
				for (int i = 0; i < missionTextsMM.Length && first + i < Missions.instance.missions.Length; i++) {
						int goal = Missions.instance.missions [first + i].goal;
						bool done = GameData.LoadMissionDone (first + i);
						missionTextsMM [i].text = Missions.instance.GetMissionText (first + i);
						missionProgressMM [i].text = (done ? goal : Mathf.Min (Missions.instance.GetMissionCount (first + i), goal)) + " / " + goal;
						missionStarsMM [i].spriteName = done ? missionStarOnSprite : missionStarOffSprite;
						buyMissionButtons [i].isEnabled = !done;
				}
		}
		#endregion

		#region PANEL_SHOP
		// From the bottom bar (true) the shop opens on its coins tab, from the main menu's shop
		// button (false) on its consumables tab.
		public void OpenPanelShop (bool coinsTab)
		{
				HideAll ();
				panelShop.SetActive (true);
				if (coinsTab) {
						OpenPanelCoins ();
				} else {
						OpenPanelBuyConsum ();
				}
		}

		void OpenShopTab (int tab, string screen)
		{
				ShowTab (tab, panelCoins, panelBills, panelBuyConsum, panelBuyBox);
				PlayTab (tab, buyCoinsBtt, buyBillsBtt, buyConsumBtt, buyBoxBtt);
				PlayTab (tab, coinsSpark, billsSpark, consumSpark, boxSpark);
				bridge.logScreenGoogleAnalytics (screen);
		}

		public void OpenPanelCoins ()
		{
				OpenShopTab (0, "Coins Shop");
		}

		public bool IsPanelCoins ()
		{
				return panelCoins.activeInHierarchy;
		}

		public void OpenPanelBills ()
		{
				OpenShopTab (1, "Bucks Shop");
		}

		public bool IsPanelBills ()
		{
				return panelBills.activeInHierarchy;
		}

		public void OpenPanelBuyConsum ()
		{
				OpenShopTab (2, "Items Shop");
		}

		public bool IsPanelBuyConsum ()
		{
				return panelBuyConsum.activeInHierarchy;
		}

		public void OpenPanelBuyBox ()
		{
				OpenShopTab (3, "Box Shop");
		}

		public bool IsPanelBuyBox ()
		{
				return panelBuyBox.activeInHierarchy;
		}

		public void OpenPanelBuyBoxInfo ()
		{
				panelBuyBoxInfo.SetActive (true);
		}

		public void ClosePanelBuyBoxInfo ()
		{
				panelBuyBoxInfo.SetActive (false);
		}

		public void SetImpulseAmount (int amount)
		{
				foreach (UILabel label in impulseAmounts) {
						label.text = "" + amount;
				}
		}

		public void SetShieldAmount (int amount)
		{
				foreach (UILabel label in shieldAmounts) {
						label.text = "" + amount;
				}
		}

		public void SetFullMultiplyAmount (int amount)
		{
				foreach (UILabel label in fullMultiplyAmounts) {
						label.text = "" + amount;
				}
		}

		public void ImpulseSpark ()
		{
				Spark (impulseSpark);
		}

		public void ShieldSpark ()
		{
				Spark (shieldSpark);
		}

		public void FullMultSpark ()
		{
				Spark (fullMultSpark);
		}
		#endregion

		#region PANEL_REWARD
		// The box is opened here (UseBox adds what came out).
		public void OpenPanelReward (RewardType type)
		{
				HideAll ();
				panelReward.SetActive (true);
				if (type == RewardType.Box) {
						ShopCharacter.BoxItemInfo info = ShopCharacter.instance.UseBox ();
						rewardName.text = Missions.instance.GetLanguageSource ().GetTermTranslation ("REWARDS/" + info.item.ToString ().ToUpper ());
						rewardSprite.spriteName = rewardSprites [(int)info.item];
						// For a bike or a skin the amount is the index of the one unlocked.
						if (info.item == ShopCharacter.BoxItem.Car) {
								rewardAmount.text = ShopCharacter.instance.players [info.amount].name;
						} else if (info.item == ShopCharacter.BoxItem.Skin) {
								rewardAmount.text = ShopCharacter.instance.skins [info.amount].name;
						} else {
								rewardAmount.text = "" + info.amount;
						}
						SoundManager.Instance.PlayingSound ("BoxOpen", false, Vector3.zero);
				}
				UpdateTotals ();
				bridge.logScreenGoogleAnalytics ("Reward");
		}
		#endregion

		#region PANEL_OPTIONS
		public void OpenPanelOptions ()
		{
				HideAll ();
				panelOptions.SetActive (true);
				language.text = LocalizationManager.CurrentLanguage;
				UpdateSoundBtt ();
				bridge.logScreenGoogleAnalytics ("Options");
		}

		public void UpdateSoundBtt ()
		{
				soundBtt.normalSprite = GameData.LoadSound () ? soundOnSprite : soundOffSprite;
		}

		public void DisableMailBtt ()
		{
				mailBtt.isEnabled = false;
		}

		public void EnableMailBtt ()
		{
				mailBtt.isEnabled = true;
		}

		public void DisableFacebookButton ()
		{
				facebookBtt.isEnabled = false;
		}

		public void DisableTwitterButton ()
		{
				twitterBtt.isEnabled = false;
		}

		public void DisableGooglePlusButton ()
		{
				googlePlusBtt.isEnabled = false;
		}
		#endregion

		#region PANEL_GAME
		public void Play ()
		{
				HideAll ();
				panelGame.SetActive (true);
				resumeCountDown.gameObject.SetActive (false);
				SetDistance (0);
				SetRunBills (0);
				GameController.Instance.StartPlaying ();
				bridge.logScreenGoogleAnalytics ("Game");
		}

		public void SetDistance (int meters)
		{
				distance.text = "" + meters;
		}

		public void SetRunBills (int bills)
		{
				runBills.text = "" + bills;
		}

		public void Pause ()
		{
				HideAll ();
				panelPause.SetActive (true);
				GameAttribute.gameAttribute.Pause ();
				bridge.logScreenGoogleAnalytics ("Pause");
		}

		public bool IsPanelPause ()
		{
				return panelPause.activeInHierarchy;
		}

		// The game stays paused while the countdown runs; it goes on when it reaches 0.
		public void Resume (float time)
		{
				StopResume ();
				if (panelPause.activeSelf) {
						panelPause.SetActive (false);
						panelGame.SetActive (true);
				}
				resumeTimeLeft = time;
				resuming = true;
				StartCoroutine ("ResumeCountDown");
		}

		IEnumerator ResumeCountDown ()
		{
				resumeCountDown.gameObject.SetActive (true);
				SoundManager.Instance.PlayCountDown ();
				while (resumeTimeLeft > 0f) {
						resumeCountDown.text = "" + Mathf.CeilToInt (resumeTimeLeft);
						// Time.timeScale is 0 while paused: only fixed-update waits go on.
						if (Time.timeScale == 0) {
								yield return new WaitForFixedUpdate ();
						} else {
								yield return 0;
						}
						// It holds while the app is in the background (the run suspended).
						if (!GameAttribute.gameAttribute.suspended) {
								resumeTimeLeft -= Time.unscaledDeltaTime;
						}
				}
				EndResume ();
				GameAttribute.gameAttribute.Resume ();
		}

		void StopResume ()
		{
				if (resuming) {
						StopCoroutine ("ResumeCountDown");
						EndResume ();
				}
		}

		void EndResume ()
		{
				resumeCountDown.gameObject.SetActive (false);
				SoundManager.Instance.StopCountDown ();
				resuming = false;
		}

		public bool IsResuming ()
		{
				return resuming;
		}

		public void Home ()
		{
				cameraScore.SetActive (false);
				SoundManager.Instance.StopScore ();
				OpenPanelIni ();
				if (GameController.Instance.IsPlaying ()) {
						GameController.Instance.EndPlaying ();
				}
		}

		// The consumables panel holds the run; closing it resumes it with the countdown, and the
		// chosen item is used once the run goes on (ShopCharacter's coroutines wait for it). They run
		// here, so a run left in pause keeps the item waiting for the next run (StartAnimation stops
		// ShopCharacter's own coroutines).
		public void OpenPanelConsumibles ()
		{
				StopResume ();
				panelConsumibles.SetActive (true);
				GameAttribute.gameAttribute.Pause ();
		}

		public void ClosePanelConsumibles ()
		{
				if (panelConsumibles.activeSelf) {
						panelConsumibles.SetActive (false);
						Resume (GameController.Instance.resumeTime);
				}
		}

		public bool IsPanelConsumibles ()
		{
				return panelConsumibles.activeInHierarchy;
		}

		public void UseImpulse ()
		{
				StartCoroutine (ShopCharacter.instance.UseImpulse ());
				ClosePanelConsumibles ();
		}

		public void UseShield ()
		{
				StartCoroutine (ShopCharacter.instance.UseShield ());
				ClosePanelConsumibles ();
		}

		public void UseFullMultiply ()
		{
				StartCoroutine (ShopCharacter.instance.UseFullMultiply ());
				ClosePanelConsumibles ();
		}

		public void OpenPanelSaveMe ()
		{
				HideAll ();
				panelSaveMe.SetActive (true);
				saveMeCost.text = "" + GameController.Instance.GetSaveMeCost ();
				bridge.logScreenGoogleAnalytics ("Save Me");
		}

		public bool IsPanelSaveMe ()
		{
				return panelSaveMe.activeInHierarchy;
		}

		public void SetSaveMeTime (int secondsLeft)
		{
				saveMeTime.text = "" + secondsLeft;
		}

		// A paid save me has spent saved bills: the totals show what is left.
		public void SaveMeOff ()
		{
				panelSaveMe.SetActive (false);
				panelGame.SetActive (true);
				UpdateTotals ();
		}

		public void OpenPanelScore ()
		{
				HideAll ();
				panelScore.SetActive (true);
				cameraScore.SetActive (true);
				scoreDistance.text = "" + (int)GameAttribute.gameAttribute.distance;
				scoreHighScore.text = "" + GameData.LoadHighScore ();
				SetHighScore (GameData.LoadHighScore ());
				SoundManager.Instance.PlayScore ();
				bridge.logScreenGoogleAnalytics ("Score");
		}
		#endregion
}
