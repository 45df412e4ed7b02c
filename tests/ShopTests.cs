using System;
using System.Linq;
using AlleTro;
using UnityEngine;
using Xunit;

// The shop, through the example's scene.
public class ShopTests
{
    static ShopCharacter Shop { get { return ShopCharacter.instance; } }
    static GUIController Gui { get { return GUIController.instance; } }
    static AudioSource BuySound { get { return SoundManager.Instance.buySound; } }

    // A bike (or skin) card as shown: its price, currency icon and sprite.
    static string Card(int i, bool skin = false)
    {
        UILabel price = (skin ? Gui.skinPrices : Gui.carPrices)[i];
        string coin = (skin ? Gui.skinCoinPrices : Gui.carCoinPrices)[i].gameObject.activeSelf ? " coin" : "";
        string bill = (skin ? Gui.skinBillPrices : Gui.carBillPrices)[i].gameObject.activeSelf ? " bill" : "";
        return price.text + coin + bill + " " + price.transform.parent.GetComponent<UIButton>().normalSprite;
    }

    static bool Sparked(GameObject spark)
    {
        return spark.GetComponent<TweenPosition>().enabled;
    }

    // Seeds Random so that the rolls, made as UseBox makes them, come out as wanted.
    static void Steer(Func<bool> rolls)
    {
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if (rolls())
            {
                UnityEngine.Random.InitState(seed);
                return;
            }
        }
    }

    // Bikes. The bike tab's names and prices; buy on the centred card selects, buys or asks.
    [Fact]
    public void BikeTabShowsPricesAndBuyingSelectsUnlocksOrAsksForAPack()
    {
        Play.Start();
        Shop.AddCoins(600);
        Play.Press("OnClickOpenPlayer");
        Assert.True(Gui.IsPanelCar());
        Assert.Equal(Play.Text("CARS/CAR_02"), Gui.carNames[1].text);
        Assert.Equal(Play.Text("TEXTOS/TEXTO_72") + " BttYou", Card(0));
        Assert.Equal("500 coin BttLock", Card(1));
        Assert.Equal("15 bill BttLock", Card(3));
        Assert.Equal(Gui.textBuy + " BttLock", Card(12));

        int sounds = BuySound.PlayCount;
        Play.Press("OnClickMMBuyCar", "CarCard02");
        Assert.Equal("100", Gui.totalCoins.text);
        Assert.True(Shop.IsPlayerUnlocked(1) && GameData.LoadUnlockCar(1) && GameData.LoadSelectPlayer() == 1);
        Assert.True(Shop.players[1].player.activeSelf && !Shop.players[0].player.activeSelf);
        Assert.Equal(sounds + 1, BuySound.PlayCount);
        Assert.Contains(Bridge.Requests, r => r.StartsWith("logSoftCurrencyPurchase pur_2_Car_"));
        Assert.Equal(1, GameData.NumberOfPurchasesOfType(ShopCharacter.PriceType.Coin));
        Assert.Equal(Play.Text("TEXTOS/TEXTO_78") + " BttUnlock", Card(0));

        // An unlocked bike is only selected.
        Play.Press("OnClickMMBuyCar", "CarCard01");
        Assert.True(GameData.LoadSelectPlayer() == 0 && Shop.players[0].player.activeSelf && !Shop.players[1].player.activeSelf);
        Assert.Equal(100, GameData.LoadCoin());

        // Short of coins or bucks: the pack offer with the shortfall ("store unavailable" here).
        Play.Press("OnClickMMBuyCar", "CarCard03");
        Assert.StartsWith(Play.Text("TEXTOS/TEXTO_16") + "900" + Play.Text("TEXTOS/TEXTO_17"), Dialog.Current.Message);
        Dialog.Current.Answer(true);
        Play.Press("OnClickMMBuyCar", "CarCard04");
        Assert.StartsWith(Play.Text("TEXTOS/TEXTO_20") + "15" + Play.Text("TEXTOS/TEXTO_21"), Dialog.Current.Message);
        Dialog.Current.Answer(true);
        Assert.False(Shop.IsPlayerUnlocked(2) || Shop.IsPlayerUnlocked(3));

        // A real-money bike asks the store, which answers unpaid.
        Play.Press("OnClickMMBuyCar", "CarCard13");
        Engine.Step();
        Assert.Contains("buyProduct " + AppEventHandler.GetPlayerId(12), Bridge.Requests);
        Assert.Equal(Play.Text("TEXTOS/TEXTO_37"), Dialog.Current.Title);
        Assert.False(Shop.IsPlayerUnlocked(12) || Shop.buying);
        Assert.Equal(0, GameData.LoadSelectPlayer());
    }

    // Skins. The same on the skin tab; the skin's texture goes on the shared material.
    [Fact]
    public void SkinTabShowsPricesAndBuyingPutsTheSkinOnTheMaterial()
    {
        Play.Start();
        Shop.AddCoins(500);
        Play.Press("OnClickOpenPlayer");
        Play.Press("OnClickOpenPlayerSkin");
        Assert.True(Gui.IsPanelSkin() && !Gui.IsPanelCar());
        Assert.Equal(Play.Text("SKINS/SKIN_02"), Gui.skinNames[1].text);
        Assert.Equal("500 coin BttLock", Card(1, true));
        Assert.Equal(Gui.textBuy + " BttLock", Card(27, true));

        int sounds = BuySound.PlayCount;
        Play.Press("OnClickMMBuySkin", "SkinCard02");
        Assert.Equal(0, GameData.LoadCoin());
        Assert.True(Shop.IsSkinUnlocked(1) && GameData.LoadUnlockSkin(1) && GameData.LoadSelectSkin() == 1);
        Assert.Same(Shop.skins[1].skin, Shop.skinsMaterial.GetTexture("_MainTex"));
        Assert.Equal(sounds + 1, BuySound.PlayCount);
        Assert.Equal(Play.Text("TEXTOS/TEXTO_72") + " BttYou", Card(1, true));

        Play.Press("OnClickMMBuySkin", "SkinCard01");
        Assert.Same(Shop.skins[0].skin, Shop.skinsMaterial.GetTexture("_MainTex"));

        Play.Press("OnClickMMBuySkin", "SkinCard04");
        Assert.StartsWith(Play.Text("TEXTOS/TEXTO_20") + "15", Dialog.Current.Message);
        Dialog.Current.Answer(true);
        Play.Press("OnClickMMBuySkin", "SkinCard20");
        Engine.Step();
        Assert.Contains("buyProduct " + AppEventHandler.GetSkinId(19), Bridge.Requests);
        Assert.False(Shop.IsSkinUnlocked(3) || Shop.IsSkinUnlocked(19));
        Assert.Equal(0, GameData.LoadSelectSkin());
    }

    // No run starts while the selected bike or skin is locked (e.g. a refunded one).
    [Fact]
    public void PlayNeedsTheSelectedBikeAndSkinUnlocked()
    {
        Play.Start();
        GameData.SaveUnlockSkin(true, 7);
        Assert.False(PlayStartsWith(5, 0));
        Assert.False(PlayStartsWith(0, 8));
        Assert.True(PlayStartsWith(0, 7));
    }

    static bool PlayStartsWith(int bike, int skin)
    {
        GameData.SaveSelectPlayer(bike);
        GameData.SaveSelectSkin(skin);
        GameData.SaveToDisk();
        Play.Restart();
        Play.Press("OnClickPlay");
        return GameAttribute.gameAttribute.isPlaying;
    }

    // A price set as a float is charged truncated to whole coins.
    [Fact]
    public void FloatPriceIsTruncated()
    {
        Play.Start();
        Shop.players[1].price = 999.9f;
        Shop.AddCoins(1000);
        Play.Press("OnClickOpenPlayer");
        Play.Press("OnClickMMBuyCar", "CarCard02");
        Assert.True(Shop.IsPlayerUnlocked(1));
        Assert.Equal(1, GameData.LoadCoin());
    }

    // Upgrades. Bars lit as the level, the next cost with its icon, the spark; short: the pack dialog.
    [Fact]
    public void UpgradeRaisesTheSelectedBikesLevelAndShowsTheNextCost()
    {
        Play.Start();
        Shop.AddCoins(200);
        Play.Press("OnClickOpenPlayer");
        Play.Press("OnClickOpenPlayerUpgrades");
        Assert.True(Gui.IsPanelUpgrades());
        Assert.False(Gui.nitroBars[0].activeSelf);
        Assert.Equal("200", Gui.nitroPrice.text);
        Assert.True(Gui.nitroCoinPrice.gameObject.activeSelf && !Gui.nitroBillPrice.gameObject.activeSelf);
        Engine.RunSeconds(1.5f);

        Play.Press("OnClickMMUpgradeNitro");
        Assert.True(GameData.LoadNitroLevel(0) == 1 && GameData.LoadCoin() == 0);
        Assert.Equal(new[] { true, false, false, false, false }, Gui.nitroBars.Select(b => b.activeSelf));
        Assert.Equal("400", Gui.nitroPrice.text);
        Assert.True(Sparked(Gui.nitroSpark));

        Play.Press("OnClickMMUpgradeMagnet");
        Assert.Equal(Play.Text("TEXTOS/TEXTO_15"), Dialog.Current.Title);
        Assert.Equal(0, GameData.LoadMagnetLevel(0));
        Assert.False(Gui.magnetBars[0].activeSelf || Sparked(Gui.magnetSpark));
    }

    // The levels are kept per bike; at the last level the index is clamped: "---" in grey, the
    // button disabled, and a further press charges nothing.
    [Fact]
    public void UpgradeLevelsArePerBikeAndStopAtTheLastLevel()
    {
        Play.Start();
        GameData.SaveMultScoreLevel(4, 0);
        GameData.SaveUnlockCar(true, 1);
        GameData.SaveToDisk();
        Play.Restart();
        Shop.AddBills(100);
        Play.Press("OnClickOpenPlayer");
        Play.Press("OnClickOpenPlayerUpgrades");
        Assert.Equal("20", Gui.multScorePrice.text);
        Assert.True(Gui.multScoreBillPrice.gameObject.activeSelf && !Gui.multScoreCoinPrice.gameObject.activeSelf);

        Play.Press("OnClickMMUpgradeMultScore");
        Assert.True(GameData.LoadMultScoreLevel(0) == 5 && GameData.LoadBill() == 80);
        Assert.True(Gui.multBars.All(b => b.activeSelf));
        Assert.Equal("---", Gui.multScorePrice.text);
        Assert.Equal(Color.grey, Gui.multScorePrice.color);
        Assert.False(Gui.multScoreButton.isEnabled || Gui.multScoreBillPrice.gameObject.activeSelf);
        GUICallbacks.instance.OnClickMMUpgradeMultScore();
        Assert.True(GameData.LoadMultScoreLevel(0) == 5 && GameData.LoadBill() == 80);

        // Another bike has its own levels.
        Play.Press("OnClickOpenPlayerCar");
        Play.Press("OnClickMMBuyCar", "CarCard02");
        Play.Press("OnClickOpenPlayerUpgrades");
        Assert.False(Gui.multBars[0].activeSelf);
        Assert.Equal("200", Gui.multScorePrice.text);
        Assert.True(Gui.multScoreButton.isEnabled);
    }

    // Mystery box. Bought, opened in the reward panel, reward added and counted for the mission.
    [Fact]
    public void BuyBoxTakesThePriceAndOpensTheRewardPanel()
    {
        Play.Start();
        Shop.AddCoins(1000);
        Play.Press("OnClickOpenShopIni");
        Play.Press("OnClickOpenShopBox");
        Play.Press("OnClickMMOpenBoxInfo");
        Assert.True(Gui.panelBuyBoxInfo.activeInHierarchy);
        Play.Press("OnClickMMCloseBoxInfo");
        Assert.False(Gui.panelBuyBoxInfo.activeInHierarchy);

        // A roll in the coins band, the smallest tier: 200 coins.
        Steer(() => UnityEngine.Random.Range(0f, 101f) is >= 55f and < 92.5f && UnityEngine.Random.Range(0, 100) < 45);
        Play.Press("OnClickMMBuyBox");
        Assert.True(Gui.panelReward.activeInHierarchy);
        Assert.Equal(Play.Text("REWARDS/COIN") + " 200", Gui.rewardName.text + " " + Gui.rewardAmount.text);
        Assert.Equal("200", Gui.totalCoins.text);
        Assert.Equal(1, GameData.LoadTotalMagicBoxes());
        Assert.True(GameData.LoadMissionDone(2));   // the first group's USE_MAGIC_BOX, goal 1

        Play.Press("OnClickOpenShopIni");
        Play.Press("OnClickMMBuyBox");
        Assert.Equal(Play.Text("TEXTOS/TEXTO_15"), Dialog.Current.Title);
        Assert.True(!Gui.panelReward.activeInHierarchy && GameData.LoadCoin() == 200);
    }

    // UseBox's bands. A consumable at its cap passes its band on to the next one; a bike or
    // skin reward picks only a locked bike or skin that is not sold for real money.
    [Fact]
    public void BoxBandsFallThroughAndUnlockOnlyLockedNonRealMoneyBikesAndSkins()
    {
        Play.Start();
        int max = GameController.Instance.consumibleItemsMax;
        Shop.AddShields(max);
        Steer(() => UnityEngine.Random.Range(0f, 101f) < 25f);
        Assert.Equal(ShopCharacter.BoxItem.Impulse, Shop.UseBox().item);

        Shop.AddImpulses(max);
        Shop.AddFullMultiplys(max);
        Steer(() => UnityEngine.Random.Range(0f, 101f) < 25f);
        Assert.Equal(ShopCharacter.BoxItem.Coin, Shop.UseBox().item);

        for (int i = 1; i < 12; i++)
            if (i != 7)
                Shop.UnlockCar(i, false);
        Steer(() => UnityEngine.Random.Range(0f, 101f) is >= 97.5f and < 98.5f);
        ShopCharacter.BoxItemInfo bike = Shop.UseBox();
        Assert.Equal(ShopCharacter.BoxItem.Car, bike.item);
        Assert.Equal(7, bike.amount);
        Assert.True(Shop.IsPlayerUnlocked(7) && GameData.LoadUnlockCarBox(7) && GameData.LoadSelectPlayer() == 7);

        // Every such bike owned: the bike band passes to the skin band.
        Steer(() => UnityEngine.Random.Range(0f, 101f) is >= 97.5f and < 98.5f);
        ShopCharacter.BoxItemInfo skin = Shop.UseBox();
        Assert.Equal(ShopCharacter.BoxItem.Skin, skin.item);
        Assert.True(skin.amount is > 0 and < 12 && GameData.LoadUnlockSkinBox(skin.amount));
    }

    // Consumables bought in the shop: price taken, one added and saved, labels, spark; none past the cap.
    [Fact]
    public void BuyConsumableAddsOneUntilTheCap()
    {
        Play.Start();
        Shop.AddCoins(10000);
        Play.Press("OnClickOpenShopIni");
        Engine.RunSeconds(1.5f);
        Play.Press("OnClickMMBuyImpulse");
        Assert.Equal(9600, GameData.LoadCoin());
        Assert.Equal(1, GameData.LoadImpulses());
        Assert.All(Gui.impulseAmounts, l => Assert.Equal("1", l.text));
        Assert.True(Sparked(Gui.impulseSpark));

        int max = GameController.Instance.consumibleItemsMax;
        for (int i = 0; i <= max; i++)
            Play.Press("OnClickMMBuyShield");
        Assert.Equal(max, GameData.LoadShields());
        Assert.Equal(9600 - 300 * max, GameData.LoadCoin());
        Assert.All(Gui.shieldAmounts, l => Assert.Equal("" + max, l.text));
    }

    // In the editor free coins are given at once and the free box opens at once.
    [Fact]
    public void EditorFreeCoinsAndFreeBox()
    {
        Play.Start();
        Assert.True(Gui.freeBoxBtt.isEnabled);
        Play.Press("OnClickMMFreeCoins");
        Assert.Equal(Shop.freeCoins, GameData.LoadCoin());

        Play.Press("OnClickMMFreeBox");
        Assert.Equal(1, GameData.LoadFreeBoxCount());
        Assert.InRange(DateTime.UtcNow.Ticks - GameData.LoadFreeBoxUsedTime(), 0, TimeSpan.TicksPerMinute);
        Assert.True(Gui.panelReward.activeInHierarchy);
        Assert.False(Gui.freeBoxBtt.isEnabled);
    }

    // On Android both go through a rewarded ad: the box on the main menu, coins elsewhere;
    // with no ad to show, the "try again" dialog.
    [Fact]
    public void AndroidFreeCoinsAndFreeBoxComeFromARewardedAd()
    {
        Play.Start(platform: RuntimePlatform.Android);
        Play.Press("OnClickMMFreeBox");
        Engine.Run(3);
        Assert.Contains("showHZIncentivizedAd free-box", Bridge.Requests);
        Assert.True(GameData.LoadFreeBoxCount() == 1 && Gui.panelReward.activeInHierarchy && !Gui.freeBoxBtt.isEnabled);

        int coins = GameData.LoadCoin();
        Play.Press("OnClickOpenShopIni");
        Play.Press("OnClickMMFreeCoins");
        Engine.Run(3);
        Assert.Contains("showHZIncentivizedAd free-coins", Bridge.Requests);
        Assert.Equal(coins + Shop.freeCoins, GameData.LoadCoin());
        Assert.Equal(1, GameData.LoadFreeBoxCount());

        // No ad fetched (the device reported Android only after start): try again later.
        Play.Start();
        Application.platform = RuntimePlatform.Android;
        Play.Press("OnClickMMFreeCoins");
        Engine.Run(3);
        Assert.Equal(Play.Text("TEXTOS/TEXTO_27"), Dialog.Current.Title);
        Assert.Equal(0, GameData.LoadCoin());
    }

    // The free-box button is enabled only with the count under the maximum and the wait
    // passed; the count starts again once the reset time has come (checked at start and on return).
    [Fact]
    public void FreeBoxNeedsACountUnderTheMaximumAndTheWaitPassed()
    {
        Play.Start();
        Play.Press("OnClickMMFreeBox");
        Play.Press("OnClickOpenIni");
        Assert.False(Gui.freeBoxBtt.isEnabled);   // the wait not passed

        Shop.freeBoxWaitPeriod = 0;
        GameData.SaveFreeBoxCount(Shop.maxFreeBoxes - 1);
        Engine.Broadcast("OnApplicationPause", false);
        Assert.True(Gui.freeBoxBtt.isEnabled);
        Play.Press("OnClickMMFreeBox");
        Assert.Equal(Shop.maxFreeBoxes, GameData.LoadFreeBoxCount());
        Engine.Broadcast("OnApplicationPause", false);
        Assert.False(Gui.freeBoxBtt.isEnabled);   // the maximum reached

        Shop.freeBoxResetPeriod = 0;
        Engine.Broadcast("OnApplicationPause", false);
        Assert.Equal(0, GameData.LoadFreeBoxCount());
        Assert.True(Gui.freeBoxBtt.isEnabled);
    }
}
