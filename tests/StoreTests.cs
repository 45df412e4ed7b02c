/*
 * Exercises store purchases end to end. A button press goes through Play.Press, its buyProduct
 * request appears in Bridge.Requests with AppEventHandler's product id, and the result is read
 * back from ShopCharacter, GameData, GameController and the saved PlayerPrefs file. Whether a
 * purchase succeeds depends only on what a test sets through Bridge: purchased flags, prices and
 * loading the store. Buy presses a button and checks the request it sent. Die gets a run to the
 * save-me panel. The last test reaches each error branch by calling the non-public
 * OnTransactionComplete through reflection.
 */
using System.IO;
using System.Reflection;
using AlleTro;
using UnityEngine;
using Xunit;
using static AppEventHandler;

// Store purchases, through the store stand-in (unpaid unless the test sets a purchase).
public class StoreTests
{
    static ShopCharacter Shop { get { return ShopCharacter.instance; } }

    /// <summary>
    /// The button argument picks one of several buttons that share the method. FindLast takes the
    /// latest buyProduct request, so other requests logged in between do not matter.
    /// </summary>
    static void Buy(string method, string button, string productId)
    {
        Play.Press(method, button);
        Assert.Equal("buyProduct " + productId, Bridge.Requests.FindLast(r => r.StartsWith("buyProduct")));
    }

    /// <summary>
    /// Starts a run, lets it play for 3 s, kills the rider and checks that the save-me panel is up,
    /// which is the state the save-me purchase tests begin from.
    /// </summary>
    static void Die()
    {
        Play.Press("OnClickPlay");
        Engine.RunSeconds(3f);
        Play.Die();
        Assert.True(GUIController.instance.IsPanelSaveMe());
    }

    // The real-money buttons ask the store for AppEventHandler's products; unpaid, the
    // "billing unavailable" dialog opens, the buying flag is cleared and nothing is given.
    [Fact]
    public void RealMoneyButtonsAskTheStoreWhichAnswersUnpaid()
    {
        Play.Start();
        // Read in triples of method, button and product id. A null id marks a plain navigation
        // press that opens the tab holding the next buttons.
        string[] presses = {
            "OnClickMMNoAds", null, NoAdsId, "OnClickPack", "BannersBtt3", PackCarsId, "OnClickOpenPlayer", null, null,
            "OnClickMMBuyCar", "CarCard13", Player13Id, "OnClickOpenPlayerSkin", null, null, "OnClickMMBuySkin", "SkinCard28", Skin28Id,
            "OnClickOpenShop", null, null, "OnClickPackCoins", "BuyCoinsButtons1", StackOfCoinsId, "OnClickPackCoins", "BuyCoinsButtons4", SafeOfCoinsId,
            "OnClickOpenShopBills", null, null, "OnClickPackBills", "BuyBillsButtons2", HeapOfBucksId, "OnClickPackBills", "BuyBillsButtons4", SafeOfBucksId,
        };
        for (int i = 0; i < presses.Length; i += 3)
        {
            if (presses[i + 2] == null)
            {
                Play.Press(presses[i]);
                continue;
            }
            Buy(presses[i], presses[i + 1], presses[i + 2]);
            // Each unpaid purchase opens the TEXTO_37 dialog with the buying flag already cleared.
            // Answering the dialog closes it before the next triple.
            Assert.Equal(Play.Text("TEXTOS/TEXTO_37"), Dialog.Current.Title);
            Assert.False(Shop.buying);
            Dialog.Current.Answer(true);
        }
        // Indexes are one less than the numbers on cards and ids: CarCard13 and Player13Id are
        // bike index 12.
        Assert.False(Shop.IsPlayerUnlocked(12) || Shop.IsSkinUnlocked(27) || GameData.LoadNoAds() || GameData.LoadUnlockAllCars());
        Assert.Equal(0, GameData.LoadCoin() + GameData.LoadBill());

        // Restore: the wait panel, and the store finds nothing.
        Play.Press("OnClickOMRestore");
        // Restore shows the wait panel and sends restorePurchases. Nothing comes back, so bike
        // index 12 stays locked.
        Assert.True(GUIController.instance.panelWait.activeSelf);
        Assert.Contains("restorePurchases", Bridge.Requests);
        Assert.False(Shop.IsPlayerUnlocked(12));
    }

    // Purchases the test set go through and give what was bought, saved.
    [Fact]
    public void PurchasesSetByTheTestAreGiven()
    {
        Play.Start();
        // Only these products are marked as purchased. PackCarsId just gets a price, and its
        // button is never pressed here.
        foreach (string id in new[] { PileOfCoinsId, CrateOfBucksId, Player20Id, Skin15Id, NoAdsId, DoubleCoinsId, PackIniId, PackSkinsId })
            Bridge.SetProductPurchasedForTest(id, true);
        Bridge.SetProductPriceForTest(PackSkinsId, "1,99 €");
        Bridge.SetProductPriceForTest(PackCarsId, "2,99 €");

        Buy("OnClickMMNoAds", null, NoAdsId);
        Buy("OnClickGPCoinsx2", null, DoubleCoinsId);
        Buy("OnClickPack", "BannersBtt4", PackIniId);
        Play.Press("OnClickOpenShop");
        Buy("OnClickPackCoins", "BuyCoinsButtons2", PileOfCoinsId);
        Play.Press("OnClickOpenShopBills");
        Buy("OnClickPackBills", "BuyBillsButtons3", CrateOfBucksId);
        Play.Press("OnClickOpenPlayer");
        Buy("OnClickMMBuyCar", "CarCard20", Player20Id);
        Play.Press("OnClickOpenPlayerSkin");
        Buy("OnClickMMBuySkin", "SkinCard15", Skin15Id);
        Play.Press("OnClickOpenIni");
        Buy("OnClickPack", "BannersBtt2", PackSkinsId);

        Assert.Null(Dialog.Current);
        Assert.False(Shop.buying);
        Assert.True(GameController.Instance.noAds && GameController.Instance.coinsx2);
        // These are the totals of every purchase granted above, read from the saved values.
        Assert.Equal(new[] { 15000, 80, 3, 3, 3 }, new[] { GameData.LoadCoin(), GameData.LoadBill(), GameData.LoadImpulses(), GameData.LoadShields(), GameData.LoadFullMultiplys() });
        Assert.Equal("15000", GUIController.instance.totalCoins.text);
        // Packs are used up; the rest stays owned.
        Assert.False(Bridge.IsProductPurchased(PileOfCoinsId) || Bridge.IsProductPurchased(PackIniId));
        // Buying bike 20 (index 19) also selects it and shows its model.
        Assert.True(Shop.IsPlayerUnlocked(19) && Shop.GetSelectedCar() == 19 && Shop.players[19].player.activeSelf);
        Assert.Equal(14, Shop.GetSelectedSkin());
        // Selecting skin index 14 puts that skin's texture into the shared material's main
        // texture.
        Assert.Same(Shop.skins[14].skin, Shop.skinsMaterial.GetTexture("_MainTex"));
        Assert.True(Shop.AllSkinsUnlocked());
        // The purchase is logged with the price set for the skins pack, and its banner, the second
        // one, is hidden afterwards.
        Assert.Contains("logRealMoneyPurchase PackUnlockAllSkins 1 Banner 1,99 €", Bridge.Requests);
        Assert.False(GUIController.instance.bannersBtt[1].activeSelf);
        // The PlayerPrefs file is read directly, with int entries stored as i, tab, key, tab,
        // value lines, to show that the saves reached disk.
        string saved = File.ReadAllText(PlayerPrefs.FilePath);
        foreach (string line in new[] { "NoAds\t1", "Coinsx2\t1", "UnlockAllSkins\t1", "Coin\t15000", "Bill\t80" })
            Assert.Contains("i\t" + line, saved);
    }

    // A buck pack bought from the save-me offer (Android, store loaded) pays the revive.
    [Fact]
    public void BuckPackFromTheSaveMeOfferRevives()
    {
        // The Android platform with the store loaded enables paying for the save-me offer with a
        // buck pack.
        Play.Start(platform: RuntimePlatform.Android);
        Bridge.LoadStoreForTest();
        Bridge.SetProductPriceForTest(BunchOfBucksId, "0,99 €");
        Die();

        Play.Press("OnClickGPSaveMe");
        Assert.Contains("0,99 €", Dialog.Current.Message);
        Dialog.Current.Answer(true);
        Assert.Equal("buyProduct " + BunchOfBucksId, Bridge.Requests.FindLast(r => r.StartsWith("buyProduct")));
        // The 0.3 s lets the purchase complete and the revive happen.
        Engine.RunSeconds(0.3f);

        Assert.Equal(1, GameAttribute.gameAttribute.life);
        Assert.False(GUIController.instance.IsPanelSaveMe() || GameData.LoadBuyingBucksFromSaveMe());
        // The pack's amount, buyBillsAmount[0], less the one bill spent on the revive.
        Assert.Equal(Shop.buyBillsAmount[0] - 1, GameData.LoadBill());
    }

    // When billing connects, the store's purchases are synced with the saved ones.
    [Fact]
    public void StoreSyncGrantsOwnedAndTakesBackWhatIsNoLongerOwned()
    {
        Play.Start();
        // Saved from earlier: bike 13 bought, bike 14 from a box, no ads and the bikes pack.
        Shop.UnlockCar(12, false);
        Shop.UnlockCarBox(13);
        Shop.BuyNoAds();
        Shop.BuyPack(PackCarsId);
        // The account now owns: a leftover coin pack, double coins, the skins pack, bike 25.
        foreach (string id in new[] { StackOfCoinsId, DoubleCoinsId, PackSkinsId, Player25Id })
            Bridge.SetProductPurchasedForTest(id, true);

        Bridge.LoadStoreForTest();
        // Loading the store starts the sync, which has finished within 4 frames.
        Engine.Run(4);

        // The leftover coin pack is granted as 5000 coins and then consumed.
        Assert.Equal(5000, GameData.LoadCoin());
        Assert.False(Bridge.IsProductPurchased(StackOfCoinsId));
        Assert.True(GameData.LoadCoinsx2() && GameData.LoadUnlockAllSkins() && Shop.AllSkinsUnlocked());
        // Bike 25 (index 24) is granted, while the box bike at index 13 stays owned and selected.
        Assert.True(Shop.IsPlayerUnlocked(24) && Shop.IsPlayerUnlocked(13) && Shop.GetSelectedCar() == 13);
        // No ads and the bikes pack are no longer owned, so they are taken back. The bought bike
        // at index 12 and index 20 lock again too.
        Assert.False(GameData.LoadNoAds() || GameController.Instance.noAds || GameData.LoadUnlockAllCars());
        Assert.False(Shop.IsPlayerUnlocked(12) || GameData.LoadUnlockCar(12) || Shop.IsPlayerUnlocked(20));
    }

    // Rule: the product ids and the bike and skin indexes map both ways, and every id is registered.
    [Fact]
    public void ProductIdsAndIndexesMapBothWays()
    {
        Play.Start();
        // Bikes below index 4 and skins below index 12 have no product: their id is empty and the
        // reverse lookup gives -1.
        for (int i = 0; i < GameScene.Bikes; i++)
        {
            string bike = GetPlayerId(i), skin = GetSkinId(i);
            Assert.Equal(i >= 4 ? i : -1, GetPlayerIndex(bike));
            Assert.Equal(i >= 12 ? i : -1, GetSkinIndex(skin));
            Assert.Equal(i < 4, bike == string.Empty);
            Assert.Equal(i < 12, skin == string.Empty);
            // Every non-empty id was registered at start with an addProduct request.
            Assert.True(i < 4 || Bridge.Requests.Contains("addProduct " + bike));
            Assert.True(i < 12 || Bridge.Requests.Contains("addProduct " + skin));
        }
        // A skin id does not resolve as a bike, and a bike id does not resolve as a skin.
        Assert.Equal(new[] { -1, -1 }, new[] { GetPlayerIndex(Skin13Id), GetSkinIndex(Player13Id) });
    }

    // Rule: the error branches of a failed transaction.
    [Fact]
    public void FailedTransactionsTellWhyAndGiveTheSaveMeBack()
    {
        Play.Start();
        // The method is non-public, so it is looked up by reflection and called with a FAILED
        // status, the no-ads id, the error and false.
        MethodInfo complete = typeof(AppEventHandler).GetMethod("OnTransactionComplete", BindingFlags.NonPublic | BindingFlags.Instance);
        // Sets the buying flag, reports the error, checks the flag was cleared, then closes any
        // dialog and returns its title, or null when no dialog opened.
        System.Func<string, string> fail = error =>
        {
            Shop.buying = true;
            complete.Invoke(Object.FindObjectOfType<AppEventHandler>(), new object[] { "FAILED", NoAdsId, error, false });
            Assert.False(Shop.buying);
            Dialog dialog = Dialog.Current;
            if (dialog != null)
                dialog.Answer(true);
            return dialog != null ? dialog.Title : null;
        };
        // Billing unavailable gives TEXTO_37, already owned gives TEXTO_40, and four other result
        // codes give TEXTO_35. A user cancel and unknown errors open no dialog.
        Assert.Equal(Play.Text("TEXTOS/TEXTO_37"), fail("BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE"));
        Assert.Equal(Play.Text("TEXTOS/TEXTO_40"), fail("BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED"));
        foreach (string error in new[] { "ITEM_UNAVAILABLE", "DEVELOPER_ERROR", "ERROR", "ITEM_NOT_OWNED" })
            Assert.Equal(Play.Text("TEXTOS/TEXTO_35"), fail("BILLING_RESPONSE_RESULT_" + error));
        Assert.Null(fail("BILLINGHELPERR_USER_CANCELLED"));
        Assert.Null(fail("SOMETHING_ELSE"));

        // Buying from the save-me offer (its countdown held): cancelled, or billing unavailable
        // once its dialog is closed, the countdown starts again.
        Die();
        foreach (string error in new[] { "BILLINGHELPERR_USER_CANCELLED", "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE" })
        {
            // After 2.5 s the countdown shows 3 and is held, with the save-me purchase flag set as
            // it would be while a purchase is pending. The failure resets the countdown to 5 and
            // clears the flag.
            Engine.RunSeconds(2.5f);
            GameController.Instance.PauseSaveMeCountDown();
            GameData.SaveBuyingBucksFromSaveMe(true);
            Assert.Equal("3", GUIController.instance.saveMeTime.text);
            fail(error);
            Assert.Equal("5", GUIController.instance.saveMeTime.text);
            Assert.False(GameData.LoadBuyingBucksFromSaveMe());
        }
    }
}
