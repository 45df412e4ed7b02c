/*
 * Drives the shop and mission screens of a partial MonoBehaviour. Opening the upgrades or
 * gameplay-missions panel refreshes its displays, resets and replays tween animations, and logs
 * the screen name through bridge. Character and skin prices are built as text in two steps:
 * GetCarPrices and GetSkinPrices first write priceText into ShopCharacter.instance data, then
 * ShowCarPrices and ShowSkinPrices copy that text into label and sprite arrays indexed in parallel
 * with the data, so the Get step must run first for current text. Upgrade bars and costs are read
 * per selected car from GameData levels, and a level equal to the length of its levels array marks
 * the maximum.
 */
using UnityEngine;



using ArabicSupport;
using AlleTro;

public partial class GUIController : MonoBehaviour
{
		#region PANEL_PLAYER
		/// <summary>
		/// Bars and costs are recomputed before the panel becomes visible, so it shows the selected
		/// car's current state. The skin and car panels are hidden because the three panels act as
		/// exclusive tabs.
		/// </summary>
		public void OpenPanelUpgrades ()
		{
				UpdateUpgradeBars ();
				SetUpgradeItemsCost ();
				panelSkin.SetActive (false);
				panelCar.SetActive (false);
				panelUpgrades.SetActive (true);	
				// TWEENS PANEL
				buySkinBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
				// All three tab buttons go back to their start pose. Only the upgrades button then
				// plays forward, so it alone moves and marks the active tab.
				buyCarBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
				buyUpgradeBtt.GetComponent<TweenPosition> ().ResetToBeginning ();

				// Disabling the tweens, instead of playing them, leaves these two buttons parked
				// at their reset pose.
				buySkinBtt.GetComponent<TweenPosition> ().enabled = false;
				buyCarBtt.GetComponent<TweenPosition> ().enabled = false;
				buyUpgradeBtt.GetComponent<TweenPosition> ().PlayForward ();
				// END TWEENS PANEL

				for (int i = 0; i < items3D.Length; i++) {
						// Each 3D item is placed 0.05 units above the world centre of the matching
						// back. The loop runs over items3D.Length, so itemBacks needs at least
						// that many entries.
						Set3D (itemBacks [i].worldCenter + new Vector3 (0f, 0.05f, 0f), items3D [i]);
				}

				// The spark markers follow the same reset-all, play-one pattern as the tab
				// buttons.
				skinSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				carSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				upgradeSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				skinSpark.GetComponent<TweenPosition> ().enabled = false;
				carSpark.GetComponent<TweenPosition> ().enabled = false;
				upgradeSpark.GetComponent<TweenPosition> ().PlayForward ();
				// LOG Google Analytics    
				bridge.logScreenGoogleAnalytics ("Upgrades");
				// END LOG Google Analytics
		}

		public bool IsPanelUpgrades ()
		{
				// activeInHierarchy is false when any parent is inactive, even if panelUpgrades
				// itself is active.
				return panelUpgrades.activeInHierarchy;
		}

		public void NitroSpark ()
		{
				// Resetting before PlayForward restarts the spark from its start pose on every
				// call, even while an earlier run is still moving.
				nitroSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				nitroSpark.GetComponent<TweenPosition> ().PlayForward ();
		}

		public void MagnetSpark ()
		{
				magnetSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				magnetSpark.GetComponent<TweenPosition> ().PlayForward ();
		}

		public void MultSpark ()
		{
				multSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				multSpark.GetComponent<TweenPosition> ().PlayForward ();
		}

		/// <summary>
		/// The first pass writes the integer price as text for every entry that is not bought with
		/// real money, for example price 500 gives "500". On iOS or Android with the store loaded
		/// and connected, entries 12 to 27 receive localized store prices by product id, so those
		/// sixteen positions are taken as the real-money characters and the array needs at least 28
		/// entries. In every other case, each real-money entry gets price -1 and textBuy.
		/// </summary>
		public void GetCarPrices ()
		{
				for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
						ShopCharacter.CharacterData player = ShopCharacter.instance.players [i];
                    
						// IF PLAYER ISN'T IN-APP PRODUCT...
						if (player.priceType != ShopCharacter.PriceType.RealMoney) {
								player.priceText = "" + player.price;
						}
				}
                
				// GET LOCAL PRICE PRODUCT FOR ANDROID AND IOS
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
						// Both flags must hold. A loaded store without a connection still takes
						// the fallback branch.
						if (Bridge.IsStoreLoaded && Bridge.IsConnected) { // CHECK IF PRODUCTS ARE LOADED
								ShopCharacter.instance.players [12].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player13Id);
								ShopCharacter.instance.players [13].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player14Id);
								ShopCharacter.instance.players [14].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player15Id);
								ShopCharacter.instance.players [15].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player16Id);
								ShopCharacter.instance.players [16].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player17Id);
								ShopCharacter.instance.players [17].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player18Id);
								ShopCharacter.instance.players [18].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player19Id);
								ShopCharacter.instance.players [19].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player20Id);
								ShopCharacter.instance.players [20].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player21Id);
								ShopCharacter.instance.players [21].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player22Id);
								ShopCharacter.instance.players [22].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player23Id);
								ShopCharacter.instance.players [23].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player24Id);
								ShopCharacter.instance.players [24].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player25Id);
								ShopCharacter.instance.players [25].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player26Id);
								ShopCharacter.instance.players [26].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player27Id);
								ShopCharacter.instance.players [27].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Player28Id);
						} else {
								// Loading is only started here, so this call still shows the
								// fallback text. Localized prices appear on a later call, after
								// the store reports loaded.
								Bridge.loadStore ();

								for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
										ShopCharacter.CharacterData player = ShopCharacter.instance.players [i];
                    
										if (player.priceType == ShopCharacter.PriceType.RealMoney) {
												player.price = -1;
												// Concatenating with "" turns a null textBuy into an
												// empty string. Display code reads only priceText,
												// never price.
												player.priceText = "" + textBuy; // VS "+ COMPRAR"
										}
								}
						}        
				} else {
						// Platforms other than iOS and Android never query the store and always
						// get the fallback text for real-money entries.
						for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
								ShopCharacter.CharacterData player = ShopCharacter.instance.players [i];
                    
								if (player.priceType == ShopCharacter.PriceType.RealMoney) {
										player.price = -1;
										player.priceText = "" + textBuy; // VS "+ COMPRAR"
								}
						}
				}
           
		}

		/// <summary>
		/// Mirrors GetCarPrices for the skins array, with the same 12 to 27 product index range.
		/// The fallback assigns textBuy directly, without concatenation, so a null textBuy stays
		/// null here.
		/// </summary>
		public void GetSkinPrices ()
		{
				for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
						ShopCharacter.SkinData skin = ShopCharacter.instance.skins [i];
                    
						// IF PLAYER ISN'T IN-APP PRODUCT...
						if (skin.priceType != ShopCharacter.PriceType.RealMoney) {
								skin.priceText = "" + skin.price;
						}
				}
                
				// GET LOCAL PRICE PRODUCT FOR ANDROID AND IOS
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
						if (Bridge.IsStoreLoaded && Bridge.IsConnected) { // CHECK IF PRODUCTS ARE LOADED
								ShopCharacter.instance.skins [12].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin13Id);
								ShopCharacter.instance.skins [13].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin14Id);
								ShopCharacter.instance.skins [14].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin15Id);
								ShopCharacter.instance.skins [15].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin16Id);
								ShopCharacter.instance.skins [16].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin17Id);
								ShopCharacter.instance.skins [17].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin18Id);
								ShopCharacter.instance.skins [18].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin19Id);
								ShopCharacter.instance.skins [19].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin20Id);
								ShopCharacter.instance.skins [20].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin21Id);
								ShopCharacter.instance.skins [21].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin22Id);
								ShopCharacter.instance.skins [22].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin23Id);
								ShopCharacter.instance.skins [23].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin24Id);
								ShopCharacter.instance.skins [24].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin25Id);
								ShopCharacter.instance.skins [25].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin26Id);
								ShopCharacter.instance.skins [26].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin27Id);
								ShopCharacter.instance.skins [27].priceText = Bridge.getProductLocalizedPrice (AppEventHandler.Skin28Id);
						} else {
								// As with cars, store loading starts here and the localized text
								// only shows up on a later call.
								Bridge.loadStore ();

								for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
										ShopCharacter.SkinData skin = ShopCharacter.instance.skins [i];
                    
										if (skin.priceType == ShopCharacter.PriceType.RealMoney) {
												skin.price = -1;
												skin.priceText = textBuy; // VS "+ COMPRAR"
										}
								}
						}        
				} else {
						for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
								ShopCharacter.SkinData skin = ShopCharacter.instance.skins [i];
                    
								if (skin.priceType == ShopCharacter.PriceType.RealMoney) {
										skin.price = -1;
										skin.priceText = textBuy; // VS "+ COMPRAR"
								}
						}
				}
		}

		/// <summary>
		/// The loop runs over players.Length, so carPrices, carCoinPrices and carBillPrices must
		/// each have at least that many entries, in the same order as the players array.
		/// </summary>
		public void ShowCarPrices ()
		{
				for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
						ShowCarPrice (i, carPrices [i], carCoinPrices [i], carBillPrices [i], ShopCharacter.instance.players [i].priceText, ShopCharacter.instance.players [i].priceType, ShopCharacter.instance.players [i].isUnLock);
				}
		}

		/// <summary>
		/// Ownership is checked before price type, so an unlocked entry always shows the select
		/// text, whatever its price type. Coin and Buck entries use the stored narrower anchors,
		/// which leave room for the currency icon. RealMoney entries use the wide anchors and no
		/// icon. A priceType matching none of the branches leaves the widgets untouched. Example: a
		/// locked Coin car with text "500" shows "500", the lock sprite and the coin icon only.
		/// </summary>
		void ShowCarPrice (int ncar, UILabel carPrice, UISprite carCoinPrice, UISprite carBillPrice, string prize, ShopCharacter.PriceType priceType, bool isUnlock)
		{
				if (isUnlock) {
						// The symmetric -300/300 anchors widen and centre the label, since no
						// currency icon sits beside it.
						carPrice.leftAnchor.absolute = -300;
						carPrice.rightAnchor.absolute = 300;

						// ncar is the loop index from ShowCarPrices, so this comparison works only
						// while display order matches the players array order.
						if (ShopCharacter.instance.GetSelectedCar () == ncar) {
								carPrice.text = Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_72"); // "TU PILOTO" TEXT TOP OF SHOP SCREEN, player already in use
								// The sprite is set on the UIButton of the label's parent, so each
								// price label must sit directly under its button.
								carPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteYou;
						} else {
								carPrice.text = Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_78"); // "SELECCIONAR" TEXT TOP OF SHOP SCREEN, player unlock not in use
								carPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteUnlock;
						}
												
						carPrice.gameObject.SetActive (true);
						carCoinPrice.gameObject.SetActive (false);
						carBillPrice.gameObject.SetActive (false);
				} else if (priceType == ShopCharacter.PriceType.Coin) {
						// carPriceAnchorLeft and carPriceAnchorRight restore the layout that an
						// unlocked or real-money state may have widened earlier.
						carPrice.leftAnchor.absolute = carPriceAnchorLeft;
						carPrice.rightAnchor.absolute = carPriceAnchorRight;

						carPrice.text = prize;
						carPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
						
						carPrice.gameObject.SetActive (true);
						carCoinPrice.gameObject.SetActive (true);
						carBillPrice.gameObject.SetActive (false);
				} else if (priceType == ShopCharacter.PriceType.Buck) {
						carPrice.leftAnchor.absolute = carPriceAnchorLeft;
						carPrice.rightAnchor.absolute = carPriceAnchorRight;

						carPrice.text = prize;
						carPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
						
						carPrice.gameObject.SetActive (true);
						carCoinPrice.gameObject.SetActive (false);
						carBillPrice.gameObject.SetActive (true);
				} else if (priceType == ShopCharacter.PriceType.RealMoney) {
						// The real-money text is a localized store string or the fallback text, so
						// it gets the full width and no currency icon.
						carPrice.leftAnchor.absolute = -300;
						carPrice.rightAnchor.absolute = 300;

						carPrice.text = prize;
						carPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
						
						carPrice.gameObject.SetActive (true);
						carCoinPrice.gameObject.SetActive (false);
						carBillPrice.gameObject.SetActive (false);
				}
		}

		public void ShowSkinPrices ()
		{
				// The loop bound is skins.Length, so skinPrices, skinCoinPrices and skinBillPrices
				// must each match the skins array in length and order.
				for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
						ShowSkinPrice (i, skinPrices [i], skinCoinPrices [i], skinBillPrices [i], ShopCharacter.instance.skins [i].priceText, ShopCharacter.instance.skins [i].priceType, ShopCharacter.instance.skins [i].isUnLock);
				}
		}

		/// <summary>
		/// Uses the same branch order and widths as ShowCarPrice, but with skin anchors and
		/// GetSelectedSkin. It reuses the player button sprites.
		/// </summary>
		public void ShowSkinPrice (int nskin, UILabel skinPrice, UISprite skinCoinPrice, UISprite skinBillPrice, string prize, ShopCharacter.PriceType priceType, bool isUnlock)
		{
				if (isUnlock) {
						skinPrice.leftAnchor.absolute = -300;
						skinPrice.rightAnchor.absolute = 300;

						if (ShopCharacter.instance.GetSelectedSkin () == nskin) {
								skinPrice.text = Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_72"); // TU PILOTO TEXT TOP OF SHOP SCREEN, player already in use
								skinPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteYou;
						} else {
								skinPrice.text = Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_78"); // "SELECCIONAR" TEXT TOP OF SHOP SCREEN, player unlock not in use
								skinPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteUnlock;
						}
						
						skinPrice.gameObject.SetActive (true);
						skinCoinPrice.gameObject.SetActive (false);
						skinBillPrice.gameObject.SetActive (false);
				} else if (priceType == ShopCharacter.PriceType.Coin) {
						skinPrice.leftAnchor.absolute = skinPriceAnchorLeft;
						skinPrice.rightAnchor.absolute = skinPriceAnchorRight;

						skinPrice.text = prize;
						skinPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
												
						skinPrice.gameObject.SetActive (true);
						skinCoinPrice.gameObject.SetActive (true);
						skinBillPrice.gameObject.SetActive (false);
				} else if (priceType == ShopCharacter.PriceType.Buck) {
						skinPrice.leftAnchor.absolute = skinPriceAnchorLeft;
						skinPrice.rightAnchor.absolute = skinPriceAnchorRight;

						skinPrice.text = prize;
						skinPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
						
						skinPrice.gameObject.SetActive (true);
						skinCoinPrice.gameObject.SetActive (false);
						skinBillPrice.gameObject.SetActive (true);
				} else if (priceType == ShopCharacter.PriceType.RealMoney) {
						skinPrice.leftAnchor.absolute = -300;
						skinPrice.rightAnchor.absolute = 300;

						skinPrice.text = prize;
						skinPrice.transform.parent.GetComponent<UIButton> ().normalSprite = playerBttSpriteLock;
						
						skinPrice.gameObject.SetActive (true);
						skinCoinPrice.gameObject.SetActive (false);
						skinBillPrice.gameObject.SetActive (false);
				}
		}

		private void ShowCarNames ()
		{
				// The loop is bounded by carNames.Length, so the players array must have at least
				// as many entries as there are name labels.
				for (int i = 0; i < carNames.Length; i++) {
						carNames [i].text = ShopCharacter.instance.players [i].name;
				}
		}

		private void ShowSkinNames ()
		{
				for (int i = 0; i < skinNames.Length; i++) {
						skinNames [i].text = ShopCharacter.instance.skins [i].name;
				}
		}
		#endregion

		#region PANEL_UPGRADES
		/// <summary>
		/// Refreshes all three power-up bar groups for the currently selected car.
		/// </summary>
		public void UpdateUpgradeBars ()
		{
				UpdateUpgradeBars ("Nitro");
				UpdateUpgradeBars ("Magnet");
				UpdateUpgradeBars ("MultScore");
		}

		/// <summary>
		/// The first level bars are switched on and the rest off. Example: level 2 with five bars
		/// turns on bars 0 and 1 and turns off bars 2 to 4. Level 0 turns every bar off, and a
		/// level at or above the bar count turns every bar on.
		/// </summary>
		public void UpdateUpgradeBars (string powerUp)
		{
				GameObject [] bars = null;
				int level = 0;

				if (powerUp == "Nitro") {
						level = GameData.LoadNitroLevel (ShopCharacter.instance.GetSelectedCar ());
						bars = nitroBars;
				} else if (powerUp == "Magnet") {
						level = GameData.LoadMagnetLevel (ShopCharacter.instance.GetSelectedCar ());
						bars = magnetBars;
				} else if (powerUp == "MultScore") {
						level = GameData.LoadMultScoreLevel (ShopCharacter.instance.GetSelectedCar ());
						bars = multBars;
				}

				for (int i = 0; i < bars.Length; i++) {
						if (i < level) {
								bars [i].SetActive (true);
						} else {
								bars [i].SetActive (false);
						}
				}
		}

		public void SetUpgradeItemsCost ()
		{
				// At maximum, the saved level equals nitroLevels.Length, which is one past the
				// last index. The index is clamped so the lookup succeeds, and SetNitroCost then
				// detects the maximum on its own. Example: five levels with a saved level of 5
				// reads entry 4, and SetNitroCost shows "---".
				int nitroIndex = GameData.LoadNitroLevel (ShopCharacter.instance.GetSelectedCar ());

				// Para evitar indices que no existen.
				if (nitroIndex >= ShopCharacter.instance.nitroLevels.Length) {
						nitroIndex = ShopCharacter.instance.nitroLevels.Length - 1;
				}

				// The entry at the current level index supplies the cost and currency shown on the
				// nitro button.
				SetNitroCost (ShopCharacter.instance.nitroLevels [nitroIndex].price, ShopCharacter.instance.nitroLevels [nitroIndex].priceType);

				int magnetIndex = GameData.LoadMagnetLevel (ShopCharacter.instance.GetSelectedCar ());

				// Para evitar indices que no existen.
				if (magnetIndex >= ShopCharacter.instance.magnetLevels.Length) {
						magnetIndex = ShopCharacter.instance.magnetLevels.Length - 1;
				}

				SetMagnetCost (ShopCharacter.instance.magnetLevels [magnetIndex].price, ShopCharacter.instance.magnetLevels [magnetIndex].priceType);
			
				int multScoreIndex = GameData.LoadMultScoreLevel (ShopCharacter.instance.GetSelectedCar ());

				// Para evitar indices que no existen.
				if (multScoreIndex >= ShopCharacter.instance.multScoreLevels.Length) {
						multScoreIndex = ShopCharacter.instance.multScoreLevels.Length - 1;
				}

				SetMultScoreCost (ShopCharacter.instance.multScoreLevels [multScoreIndex].price, ShopCharacter.instance.multScoreLevels [multScoreIndex].priceType);
		}

		/// <summary>
		/// The maximum check reads the saved level again rather than relying on amount, and it
		/// needs exact equality with the levels array length. Because the selected car can change,
		/// the else branch restores the enabled state, anchors and colour that the maximum branch
		/// overwrote.
		/// </summary>
		public void SetNitroCost (int amount, ShopCharacter.PriceType priceType)
		{
				// Caso: Cuando el nivel excede el máximo
				if (GameData.LoadNitroLevel (ShopCharacter.instance.GetSelectedCar ()) == ShopCharacter.instance.nitroLevels.Length) {
						nitroButton.isEnabled = false;
						nitroPrice.text = "---";
						// The narrow -100/100 anchors centre the "---" text, since both currency
						// icons are hidden.
						nitroPrice.leftAnchor.absolute = -100;
						nitroPrice.rightAnchor.absolute = 100;
						nitroPrice.color = Color.grey;
						nitroCoinPrice.gameObject.SetActive (false);
						nitroBillPrice.gameObject.SetActive (false);
				} else {
						nitroButton.isEnabled = true;
						nitroPrice.text = "" + amount;
						nitroPrice.leftAnchor.absolute = nitroPriceLeft;
						nitroPrice.rightAnchor.absolute = nitroPriceRight;
						nitroPrice.color = nitroPriceColor;

						// A real-money price type matches neither branch, so both icons keep
						// whatever visibility they had before.
						if (priceType == ShopCharacter.PriceType.Coin) {
								nitroCoinPrice.gameObject.SetActive (true);
								nitroBillPrice.gameObject.SetActive (false);
						} else if (priceType == ShopCharacter.PriceType.Buck) {
								nitroCoinPrice.gameObject.SetActive (false);
								nitroBillPrice.gameObject.SetActive (true);
						}
				}
		}

		/// <summary>
		/// Same logic as SetNitroCost, applied to the magnet level, the magnet widgets and their
		/// stored anchors and colour.
		/// </summary>
		public void SetMagnetCost (int amount, ShopCharacter.PriceType priceType)
		{
				// Caso: Cuando el nivel excede el máximo
				if (GameData.LoadMagnetLevel (ShopCharacter.instance.GetSelectedCar ()) == ShopCharacter.instance.magnetLevels.Length) {
						magnetButton.isEnabled = false;
						magnetPrice.text = "---";	
						magnetPrice.leftAnchor.absolute = -100;
						magnetPrice.rightAnchor.absolute = 100;
						magnetPrice.color = Color.grey;
						magnetCoinPrice.gameObject.SetActive (false);
						magnetBillPrice.gameObject.SetActive (false);
				} else {
						magnetButton.isEnabled = true;
						magnetPrice.text = "" + amount;
						magnetPrice.leftAnchor.absolute = magnetPriceLeft;
						magnetPrice.rightAnchor.absolute = magnetPriceRight;
						magnetPrice.color = magnetPriceColor;
			
						if (priceType == ShopCharacter.PriceType.Coin) {
								magnetCoinPrice.gameObject.SetActive (true);
								magnetBillPrice.gameObject.SetActive (false);
						} else if (priceType == ShopCharacter.PriceType.Buck) {
								magnetCoinPrice.gameObject.SetActive (false);
								magnetBillPrice.gameObject.SetActive (true);
						}
				}
		}

		/// <summary>
		/// Same logic as SetNitroCost, applied to the score multiplier level and its widgets.
		/// </summary>
		public void SetMultScoreCost (int amount, ShopCharacter.PriceType priceType)
		{
				// Caso: Cuando el nivel excede el máximo
				if (GameData.LoadMultScoreLevel (ShopCharacter.instance.GetSelectedCar ()) == ShopCharacter.instance.multScoreLevels.Length) {
						multScoreButton.isEnabled = false;
						multScorePrice.text = "---";	
						multScorePrice.leftAnchor.absolute = -100;
						multScorePrice.rightAnchor.absolute = 100;
						multScorePrice.color = Color.grey;
						multScoreCoinPrice.gameObject.SetActive (false);
						multScoreBillPrice.gameObject.SetActive (false);
				} else {
						multScoreButton.isEnabled = true;
						multScorePrice.text = "" + amount;
						multScorePrice.leftAnchor.absolute = multScorePriceLeft;
						multScorePrice.rightAnchor.absolute = multScorePriceRight;
						multScorePrice.color = multScorePriceColor;

						if (priceType == ShopCharacter.PriceType.Coin) {
								multScoreCoinPrice.gameObject.SetActive (true);
								multScoreBillPrice.gameObject.SetActive (false);
						} else if (priceType == ShopCharacter.PriceType.Buck) {
								multScoreCoinPrice.gameObject.SetActive (false);
								multScoreBillPrice.gameObject.SetActive (true);
						}
				}
		}
		#endregion
		#region PANEL_MISSION

		public void OpenPanelMission ()
		{
				// HideAll runs first so only the mission panel is left visible. The gameplay tab
				// then opens as the default sub-panel.
				HideAll ();
				panelMission.SetActive (true);
				OpenPanelMissionGP ();
		}

		public bool IsPanelMission ()
		{
				return panelMission.activeInHierarchy;
		}

		public void OpenPanelMissionGP ()
		{
				// Mission data is refreshed before the tab is shown, so it displays the current
				// progress.
				UpdateMissions ();
				panelMissionGP.SetActive (true);
				panelMissionDaily.SetActive (false);
				panelMissionCollect.SetActive (false);
			
				// TWEENS PANEL
				buyMissionGpBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
				// Uses the same pattern as the upgrade tabs: every tab button is reset, and only
				// the gameplay button plays forward.
				buyMissionDailyBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
				buyMissionCollectBtt.GetComponent<TweenPosition> ().ResetToBeginning ();

				buyMissionGpBtt.GetComponent<TweenPosition> ().PlayForward ();
				buyMissionDailyBtt.GetComponent<TweenPosition> ().enabled = false;
				buyMissionCollectBtt.GetComponent<TweenPosition> ().enabled = false;
			
				missionTitleMM.GetComponent<TweenScale> ().ResetToBeginning ();
				missionTitleMM.GetComponent<TweenScale> ().PlayForward ();
				missionTitleTextMM.GetComponent<TweenScale> ().ResetToBeginning ();
				missionTitleTextMM.GetComponent<TweenScale> ().PlayForward ();
				// Scale is forced to zero after PlayForward, so these elements start collapsed
				// until the tween's next update grows them.
				missionTitleTextMM.transform.localScale = new Vector3 (0, 0, 0);

				missionTitleText2MM.GetComponent<TweenScale> ().ResetToBeginning ();
				missionTitleText2MM.GetComponent<TweenScale> ().PlayForward ();
				missionTitleText2MM.transform.localScale = new Vector3 (0, 0, 0);
					
				foreach (UISprite star in missionStarsMM) {
						star.GetComponent<TweenScale> ().ResetToBeginning ();
						star.GetComponent<TweenScale> ().PlayForward ();
						star.transform.localScale = new Vector3 (0, 0, 0);
				}

				// GetComponentsInChildren collects every TweenScale under the progress bar object,
				// including one on the object itself, so each bar segment restarts from zero
				// scale.
				foreach (TweenScale bar in progressBarMissionsMM.GetComponentsInChildren<TweenScale>()) {
						bar.ResetToBeginning ();
						bar.PlayForward ();
						bar.transform.localScale = new Vector3 (0, 0, 0);
				}

				// Each mission background restarts its scale tween from zero, like the stars and
				// bars above.
				foreach (UISprite back in backMissionMM) {
						back.GetComponent<TweenScale> ().ResetToBeginning ();
						back.GetComponent<TweenScale> ().PlayForward ();
						back.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0, 0, 0);
				}

				gpSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				dailySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				weeklySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
				dailySpark.GetComponent<TweenPosition> ().enabled = false;
				weeklySpark.GetComponent<TweenPosition> ().enabled = false;
				// Only the gameplay spark plays forward. The daily and weekly sparks stay parked
				// at their reset pose.
				gpSpark.GetComponent<TweenPosition> ().PlayForward ();
				// END TWEENS PANEL   
                
				// LOG Google Analytics
                bridge.logScreenGoogleAnalytics ("Gameplay Missions"); 
                // END LOG Google Analytics 
		}

		public bool IsPanelMissionGP ()
		{
				// True only while the gameplay sub-panel and all of its parents are active.
				return panelMissionGP.activeInHierarchy;
		}
		#endregion
}
