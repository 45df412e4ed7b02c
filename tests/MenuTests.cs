/*
 * Drives the main menu through Play, Engine and GUIController, and checks what each button press
 * visibly does. Every test begins with Play.Start, and the static accessors read the singletons
 * that start created. Play.Restart starts again from what was saved, which is how the tests check
 * that totals, language and sound persist. Engine.Step advances one frame, so the timing checks
 * count frames and convert them with Engine.FrameTime. Bridge.Requests is the list of outgoing
 * requests, which tells whether a press did more than switch a panel.
 */
using System.Collections.Generic;
using AlleTro;
using I2.Loc;
using UnityEngine;
using Xunit;

// The main menu: start, panels and tabs, language, sound toggle and the showcase.
public class MenuTests
{
    /// <summary>
    /// Read on every use, so it returns the instance created by the latest Play.Start or
    /// Play.Restart.
    /// </summary>
    static GUIController Gui { get { return GUIController.instance; } }

    // Start.
    [Fact]
    public void StartOpensTheMenuWithTheSavedTotalsMainMusicAndTheFirstBikeAndSkin()
    {
        Play.Start();
        // The totals are saved and written to disk before the restart, so the restarted menu can
        // only show them by loading them.
        GameData.SaveCoin(1234);
        GameData.SaveBill(56);
        GameData.SaveToDisk();
        Play.Restart();

        ShopCharacter shop = ShopCharacter.instance;
        Assert.Equal("PanelIni", Gui.GetActivePanelName());
        Assert.Equal("1234", Gui.totalCoins.text);
        Assert.Equal("56", Gui.totalBills.text);
        // The mixer's current snapshot shows which music is playing, and the main gameplay
        // snapshot is the one in use at start.
        Assert.Same(SoundManager.Instance.mainGameplay, UnityEngine.Audio.AudioMixerSnapshot.Current);
        Assert.True(shop.players[0].isUnLock && shop.skins[0].isUnLock);
        Assert.Equal(0, shop.GetSelectedCar());
        Assert.Equal(0, shop.GetSelectedSkin());
        Assert.Equal(new[] { "Starter", "Classic" }, new[] { shop.players[0].name, shop.skins[0].name });
    }

    // Panels: each bottom-bar button opens its panel and first tab; nothing before loading is complete.
    [Fact]
    public void BarButtonsOpenTheirPanelAndFirstTabOnceLoaded()
    {
        // With firstFrame false, loading has not finished, so the first press is ignored and the
        // menu stays on PanelIni. The same press a second time opens the panel.
        Play.Start(firstFrame: false);
        Play.Press("OnClickOpenPlayer");
        Assert.Equal("PanelIni", Gui.GetActivePanelName());

        Play.Press("OnClickOpenPlayer");
        Assert.Equal("PanelPlayer", Gui.GetActivePanelName());
        Assert.True(Gui.IsPanelCar());
        Play.Press("OnClickOpenMission");
        Assert.Equal("PanelMission", Gui.GetActivePanelName());
        Assert.True(Gui.IsPanelMissionGP());
        // OnClickOpenShop opens the shop on the coins tab, and OnClickOpenShopIni opens the same
        // PanelShop on the consumables tab.
        Play.Press("OnClickOpenShop");
        Assert.True(Gui.IsPanelCoins());
        Play.Press("OnClickOpenShopIni");
        Assert.True(Gui.IsPanelBuyConsum());
        Assert.Equal("PanelShop", Gui.GetActivePanelName());
        Play.Press("OnClickOpenOptions");
        Assert.Equal("PanelOptions", Gui.GetActivePanelName());
        Play.Press("OnClickOpenIni");
        Assert.Equal("PanelIni", Gui.GetActivePanelName());
    }

    // The tab rule: no switch in the frame the bar button opened the panel, nor to the open tab.
    [Fact]
    public void TabButtonsSwitchExceptInTheBarButtonsFrameAndToTheOpenTab()
    {
        Play.Start();
        // Calling both callbacks directly puts them in the same frame. The bills tab press is
        // therefore ignored, and the coins tab opened by the bar button stays.
        GUICallbacks.instance.OnClickOpenShop();
        GUICallbacks.instance.OnClickOpenShopBills();
        Assert.True(Gui.IsPanelCoins());
        // Advancing one frame ends the bar button's frame, so the tab presses that follow take
        // effect.
        Engine.Step();

        Play.Press("OnClickOpenShopBills");
        Assert.True(Gui.IsPanelBills());
        // A press on the tab that is already open is ignored entirely: no screen is logged, so the
        // request count does not change.
        int logged = Bridge.Requests.Count;
        Play.Press("OnClickOpenShopBills");
        Assert.Equal(logged, Bridge.Requests.Count);
        Play.Press("OnClickOpenShopBox");
        Assert.True(Gui.IsPanelBuyBox() && !Gui.IsPanelBills());
        // Every real tab switch logs its screen, so the box tab's screen is the latest request.
        Assert.Equal("logScreenGoogleAnalytics Box Shop", Bridge.Requests[Bridge.Requests.Count - 1]);

        Play.Press("OnClickOpenPlayer");
        Play.Press("OnClickOpenPlayerSkin");
        Assert.True(Gui.IsPanelSkin() && !Gui.IsPanelCar());
        Play.Press("OnClickOpenPlayerUpgrades");
        Assert.True(Gui.IsPanelUpgrades() && !Gui.IsPanelSkin());
        Play.Press("OnClickOpenMission");
        Play.Press("OnClickOpenMissionDaily");
        Assert.True(Gui.IsPanelMissionDaily() && !Gui.IsPanelMissionGP());
        Play.Press("OnClickOpenMissionCollect");
        Assert.True(Gui.IsPanelMissionCollect() && !Gui.IsPanelMissionDaily());
    }

    // Language.
    [Fact]
    public void LanguageButtonShowsTheNextLanguageAndTextsAreInIt()
    {
        Play.Start();
        Play.Press("OnClickOpenOptions");
        Assert.Equal("English", Gui.language.text);

        // One press moves to the next language: from English, the start language, to Spanish.
        // CurrentLanguage and the label both change.
        Play.Press("OnClickMMChangeLanguage");
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal("Spanish", Gui.language.text);
        Play.Press("OnClickOpenPlayer");
        // Labels read after the switch come out in Spanish, including the first bike's price
        // label.
        Assert.Equal("TU PILOTO", Gui.carPrices[0].text);

        // The next start is in the chosen language, bike names too.
        Application.Quit();
        Play.Restart();
        Play.Press("OnClickOpenPlayer");
        Assert.Equal("Saltasenderos", Gui.carNames[1].text);
    }

    // The language rule: past the last language it wraps to the first, and so does an unknown one.
    [Fact]
    public void LanguageWrapsToTheFirstAfterTheLastAndFromAnUnknownOne()
    {
        Play.Start();
        // Setting CurrentLanguage directly, without the button, puts the menu on the last
        // language, so the next press has to wrap.
        LocalizationManager.CurrentLanguage = "Spanish";
        Play.Press("OnClickMMChangeLanguage");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);

        // A name that is not in the list also moves to the first language. This case is checked on
        // the label instead of CurrentLanguage.
        LocalizationManager.CurrentLanguage = "Klingon";
        Play.Press("OnClickMMChangeLanguage");
        Assert.Equal("English", Gui.language.text);
    }

    // Sound toggle.
    [Fact]
    public void SoundButtonMutesSavesAndTheNextStartStaysMuted()
    {
        Play.Start();
        Play.Press("OnClickOpenOptions");
        // The press pauses AudioListener globally, switches the button to the SoundOff sprite and
        // saves the setting.
        Play.Press("OnClickSound");
        Assert.True(AudioListener.pause);
        Assert.Equal("SoundOff", Gui.soundBtt.normalSprite);
        // While muted, sound calls start none of their sources, so both play counts stay at zero.
        SoundManager.Instance.PlayingSound("BuyClic");
        SoundManager.Instance.PlayScore();
        Assert.Equal(0, SoundManager.Instance.buySound.PlayCount + SoundManager.Instance.scoreSound.PlayCount);

        Play.Restart();
        // LoadSound returns false because "off" was saved, and the restart applies the pause again
        // from it.
        Assert.False(GameData.LoadSound());
        Assert.True(AudioListener.pause);
        Play.Press("OnClickOpenOptions");
        Play.Press("OnClickSound");
        Assert.False(AudioListener.pause);
        Assert.Equal("SoundOn", Gui.soundBtt.normalSprite);
        SoundManager.Instance.PlayingSound("BuyClic");
        Assert.True(SoundManager.Instance.buySound.isPlaying);
    }

    // The menu showcase, the camera spring and the selected bike's lights, until the intro.
    [Fact]
    public void MenuCameraSpringsAndBikeLightsBlinkUntilTheIntro()
    {
        Play.Start();
        ShopCharacter shop = ShopCharacter.instance;
        // Raising camDistMax to 4.1 puts the spring's ends 0.1 apart from camDistMin (4). That gap
        // is wide enough to tell them apart within the 0.00025 margins used below.
        shop.camDistMax = 4.1f;
        Controller bike = shop.GetPlayer().GetComponent<Controller>();
        Transform cam = CameraFollow.instace.transform;
        List<float> dist = new List<float>();
        List<bool> police = new List<bool>(), head = new List<bool>();
        for (int i = 0; i < 800; i++)
        {
            Engine.Step();
            // The pivot takes the bike's x and z but camHeight for y, so only the horizontal
            // spring plus the fixed height enter the distance.
            Vector3 pivot = new Vector3(bike.transform.position.x, shop.camHeight, bike.transform.position.z);
            dist.Add(Vector3.Distance(cam.position, pivot));
            police.Add(bike.policeLights.activeSelf);
            head.Add(bike.headLights.activeSelf);
        }
        // Out to camDistMax (4.1), 2 s there, back to camDistMin (4), 2 s there.
        Assert.InRange(dist.FindAll(d => d > 4.09975f).Count, 100, 103);
        Assert.InRange(dist.FindAll(d => d < 4.00025f).Count, 100, 103);
        Assert.InRange(dist.FindIndex(d => d < 4.00025f) - dist.FindLastIndex(d => d > 4.09975f), 195, 205);
        // Police lights 1 s on, 3 s off; headlights headLightsOn / headLightsOff seconds.
        AssertBlinks(police, 1f, 3f);
        AssertBlinks(head, bike.headLightsOn, bike.headLightsOff);

        // Once Play is pressed, the intro keeps both lights off on every one of 300 frames, and
        // the camera's height does not move.
        Play.Press("OnClickPlay");
        float camY = cam.position.y;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            Assert.False(bike.policeLights.activeSelf || bike.headLights.activeSelf);
        }
        Assert.Equal(camY, cam.position.y);
    }

    // Every whole stretch of the light on lasts `on` seconds and off `off` seconds (one frame's slack).
    static void AssertBlinks(List<bool> lit, float on, float off)
    {
        // Measuring starts at the first change of state. The opening stretch, which may be
        // partial, is skipped, and so is the final unfinished one, because a stretch only counts
        // once the next change closes it.
        int start = lit.IndexOf(!lit[0]), stretches = 0;
        for (int i = start + 1; i < lit.Count; i++)
        {
            if (lit[i] == lit[i - 1])
                continue;
            float seconds = (i - start) * Engine.FrameTime;
            // A stretch may be up to 0.001 s short or 0.041 s long, which is the slack for
            // rounding to whole frames.
            Assert.InRange(seconds, (lit[start] ? on : off) - 0.001f, (lit[start] ? on : off) + 0.041f);
            start = i;
            stretches++;
        }
        // Consecutive stretches alternate, so two or more means at least one on duration and one
        // off duration were checked.
        Assert.True(stretches >= 2);
    }
}
