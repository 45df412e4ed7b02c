/*
 * Tests the app's lifecycle and phone services by driving the whole game in simulated time. Play
 * starts or restarts the game and presses its buttons, and Engine runs frames. Bridge records the
 * native requests, scheduled notifications and leaderboard scores that the asserts then check.
 * Requests pile up in Bridge.Requests within a test, so checks count them by prefix before and
 * after an action rather than expecting an empty list. Statics that outlive a start, such as the
 * ad timer or the cached user, are reset by hand before the code that depends on them runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AlleTro;
using Parse;
using UnityEngine;
using Xunit;

// The app and the phone's services (pause and quit, news, leaderboard, links, ads, user id).
public class AppTests
{
    /// <summary>
    /// Sends OnApplicationPause with the flag to every script, then runs one frame, so the asserts
    /// after a call see the state after that frame and not only the direct effects of the message.
    /// </summary>
    static void Background(bool background)
    {
        Engine.Broadcast("OnApplicationPause", background);
        Engine.Step();
    }

    /// <summary>
    /// Counts recorded requests by prefix, so "showLeaderboard " plus the id counts every time that
    /// board was shown, whatever follows the id.
    /// </summary>
    static int Count(string request)
    {
        return Bridge.Requests.FindAll(r => r.StartsWith(request)).Count;
    }

    // The app in the background and back (Android), and Escape.
    [Fact]
    public void BackgroundSavesNotifiesAndSuspendsTheRunEscapeAsksToQuit()
    {
        // The race runs for three seconds before the app goes to the background, so there is a
        // distance to compare while the run is suspended.
        Play.Start(platform: RuntimePlatform.Android);
        Play.Press("OnClickPlay");
        Engine.RunSeconds(3f);
        Missions.instance.OnPlayerGetsMagicBox();
        GameData.SaveFreeBoxCount(ShopCharacter.instance.maxFreeBoxes);

        Background(true);
        // Reads the prefs file itself, in the kind<TAB>key<TAB>value form PlayerPrefs.Save writes,
        // so the assert proves going to the background wrote the box count to disk and did not
        // only keep it in memory.
        Assert.Contains("i\tTotalMagicBoxes\t1", File.ReadAllText(PlayerPrefs.FilePath));
        Assert.Equal(8, Bridge.ScheduledNotifications.Count);
        Assert.Equal("172800 " + Play.Text("NOTIFICACIONES/NOTIFICACION_01"), Bridge.ScheduledNotifications[0]);
        Assert.EndsWith(Play.Text("NOTIFICACIONES/FREE_GIFT") + " ⛽", Bridge.ScheduledNotifications[7]);
        Assert.StartsWith("863", Bridge.ScheduledNotifications[7]);   // the free boxes come back in 24 h
        Assert.True(GameAttribute.gameAttribute.suspended);
        // The distance does not change over a further second, which shows the suspended run is
        // frozen and not merely flagged.
        float distance = GameAttribute.gameAttribute.distance;
        Engine.RunSeconds(1f);
        Assert.Equal(distance, GameAttribute.gameAttribute.distance);

        Background(false);
        // Coming back cancels every scheduled notification, and the run only moves again after
        // resumeTime, hence the extra 0.1 s.
        Assert.Empty(Bridge.ScheduledNotifications);
        Assert.False(GUIController.instance.freeBoxBtt.isEnabled || GameAttribute.gameAttribute.suspended);
        Engine.RunSeconds(GameController.Instance.resumeTime + 0.1f);
        Assert.True(GameController.Instance.PlayerIsRunning());

        // Escape pauses the run and asks; no goes on, yes quits.
        Play.Key(KeyCode.Escape);
        // Escape during a run opens the pause panel and the quit question; the first answer is no,
        // the second yes.
        Assert.True(GUIController.instance.IsPanelPause());
        Assert.Equal(Play.Text("TEXTOS/TEXTO_48"), Dialog.Current.Title);
        Dialog.Current.Answer(false);
        Assert.False(Engine.QuitRequested);
        Play.Key(KeyCode.Escape);
        Dialog.Current.Answer(true);
        Assert.True(Engine.QuitRequested);
        // Quitting schedules the same eight notifications that going to the background did.
        Assert.Equal(8, Bridge.ScheduledNotifications.Count);
    }

    // A first start saves the version; after an update the news show once.
    [Fact]
    public void NewsShowOnceAfterAnUpdate()
    {
        Play.Start();
        // The first start stores the current bundle version, so it does not count as an update.
        Assert.Equal(AppEventHandler.bundleVersion, GameData.LoadBundleVersion());
        Assert.False(AppEventHandler.FirstTimeNewVersion());
        Play.Press("OnClickPlay");
        Assert.False(GUIController.instance.panelNews.activeSelf);

        // The next start is after an update.
        GameData.SaveBundleVersion("2.0.0");
        GameData.SaveToDisk();
        Play.Restart();
        Assert.True(AppEventHandler.FirstTimeNewVersion());
        Play.Press("OnClickPlay");
        Assert.True(GUIController.instance.panelNews.activeSelf);
        // Showing the news marks the version as seen, so the check is already false within the
        // same run.
        Assert.False(AppEventHandler.FirstTimeNewVersion());
        // Quitting keeps the version the news were shown for: the next start shows none.
        Application.Quit();
        Play.Restart();
        // Closing the news, pausing, going home and playing again must end in a run, which shows
        // no news panel is left in the way after the restart.
        foreach (string button in new[] { "OnClickMMCloseNews", "OnClickGPPause", "OnClickGPHome", "OnClickPlay" })
            Play.Press(button);
        Assert.False(GUIController.instance.panelNews.activeSelf);
        Assert.True(GameController.Instance.IsPlaying());

        // An empty saved version does not count as an update either.
        GameData.SaveBundleVersion(string.Empty);
        Assert.False(AppEventHandler.FirstTimeNewVersion());
    }

    // The leaderboard, signing in, the score and the achievements.
    [Fact]
    public void LeaderboardAsksToSignInAndSignInSyncsTheScore()
    {
        Play.Start();
        Engine.Step();
        // One frame after the start, 22 achievements are registered with the platform.
        Assert.Equal(22, Count("RegisterAchievement achievement_"));
        string show = "showLeaderboard " + AppEventHandler.LeaderboardId;
        Play.Press("OnClickOMLeaderboard");
        Assert.Equal(1, Count(show));
        // The player is signed in, so the board opens straight away with no dialog.
        Assert.Null(Dialog.Current);

        Bridge.DisconnectPlayerForTest();
        Engine.Step();
        // The local high score of 12000 is below the board's 50000; after signing in, both the
        // saved high score and its label take 50000.
        GameData.SaveHighScore(12000);
        Bridge.Scores[AppEventHandler.LeaderboardId] = 50000;
        Play.Press("OnClickOMLeaderboard");
        Dialog dialog = Dialog.Current;
        // The four dialog texts are compared as one array, so a failure shows all of them at once.
        Assert.Equal(new[] { Play.Text("TEXTOS/TEXTO_44"), Play.Text("TEXTOS/TEXTO_45"), Play.Text("TEXTOS/TEXTO_50"), Play.Text("TEXTOS/TEXTO_51") },
                     new[] { dialog.Title, dialog.Message, dialog.Yes, dialog.No });
        dialog.Answer(false);
        // Answering no and running two frames leaves the show count at 1.
        Engine.Run(2);
        Assert.Equal(1, Count(show));

        Play.Press("OnClickOMLeaderboard");
        Dialog.Current.Answer(true);
        Engine.Run(2);
        Assert.Equal(2, Count(show));
        // Only the first of these two achievements is unlocked by the 50000 score that came from
        // the board.
        Assert.Equal(1, Count("UnlockAchievement achievement_regular_dirtbike"));
        Assert.Equal(0, Count("UnlockAchievement achievement_fast_dirtbike"));
        Assert.Equal(50000, GameData.LoadHighScore());
        Assert.Equal("50000", GUIController.instance.highScore.text);

        // A lower score on the board is replaced by the high score.
        Bridge.Scores[AppEventHandler.LeaderboardId] = 100;
        // The board now holds 100, below the local 50000, so signing in again writes 50000 back to
        // the board and shows it, which makes the show count 3.
        Bridge.DisconnectPlayerForTest();
        Engine.Step();
        Play.Press("OnClickOMLeaderboard");
        Dialog.Current.Answer(true);
        Engine.Run(2);
        Assert.Equal(50000, Bridge.Scores[AppEventHandler.LeaderboardId]);

        // A failed sign-in leaves the player signed out and the board not shown.
        Bridge.DisconnectPlayerForTest();
        Engine.Step();
        Play.Press("OnClickOMLeaderboard");
        Dialog.Current.Answer(true);
        // Sends the failed sign-in answer to the handler directly; the player stays signed out and
        // the count stays at 3.
        UnityEngine.Object.FindObjectOfType<AppEventHandler>().OnGameCenterAuth(false);
        Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
        Assert.Equal(3, Count(show));
    }

    // Cross-promotion, rate, mail and the social buttons with their reward.
    [Fact]
    public void LinksOpenAndSocialButtonsRewardOnlyOnline()
    {
        Play.Start();
        GUIController gui = GUIController.instance;
        Play.Press("OnClickMMCrossPromotionUp");
        Play.Press("OnClickMMCrossPromotionDown");
        Play.Press("OnClickOMRateUs");
        // While offline, rating shows no prompt and the Facebook button gives no coins, even after
        // a round trip to the background.
        Assert.Equal(0, UniRate.Instance.Prompts);
        Play.Press("OnClickOpenOptions");
        Play.Press("OnClickMail");
        Play.Press("OnClickFacebookButton");
        Background(true);
        Background(false);
        Assert.Equal(0, GameData.LoadCoin());
        Assert.True(gui.facebookBtt.isEnabled);

        // Online from here on; with Twitter marked as installed, its button opens the app link and
        // is disabled once pressed.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Play.Press("OnClickOMRateUs");
        Assert.Equal(1, UniRate.Instance.Prompts);
        gui.twitterInstalled = true;
        Play.Press("OnClickTwitterButton");
        Assert.False(gui.twitterBtt.isEnabled);
        // The loop makes two round trips (true, false, true, false); the coins then equal one
        // social reward, because the offline Facebook press earned nothing.
        for (int i = 0; i < 4; i++)
            Background(i % 2 == 0);
        Assert.Equal(ShopCharacter.instance.coinsSocialRw, GameData.LoadCoin());

        string[] expected = {
            "logEventGoogleAnalytics Cross Promotion Moto Race First Icon", "viewStoreProduct com.example.motorace",
            "logEventGoogleAnalytics Cross Promotion City Rush Second Icon", "viewStoreProduct com.example.cityrush",
            "sendMail " + Play.Text("TEXTOS/TEXTO_39") + " (ANDROID - V" + AppEventHandler.bundleVersion + ") wellanor.games@gmail.com",
            "openUrl https://www.facebook.com/wellanorgames", "openUrl twitter://user?user_id=1000000000",
        };
        // Contains checks only that each request was made, not their order or how many times.
        foreach (string request in expected)
            Assert.Contains(request, Bridge.Requests);
    }

    // Ads on Android once the tutorial is done, silencing the game while they show.
    [Fact]
    public void AdsShowAfterStartOnTheMenuAndBetweenRaces()
    {
        // Resetting the ad timer and race count first keeps an earlier test from moving when the
        // first ad appears.
        AppEventHandler.ResetAdvertisingTimer();
        AppEventHandler.RasetAddRaces();
        Play.Start(platform: RuntimePlatform.Android);
        GameData.SaveTutorial(false);
        List<string> seen = new List<string>();
        // Each entry records the ad's tag and state, whether audio is paused and whether the mail
        // button is enabled at that moment; "show True False" means sound is paused and the menu
        // is disabled while the ad shows.
        Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) =>
            seen.Add(tag + " " + state + " " + AudioListener.pause + " " + GUIController.instance.mailBtt.isEnabled);

        // No ad by 4.9 s and one full show and hide by 5.1 s, so the first menu ad falls in
        // between.
        Engine.RunSeconds(4.9f);
        Assert.Empty(seen);
        Engine.RunSeconds(0.2f);
        // The mail button is still disabled when the hide is reported and is enabled again
        // afterwards.
        Assert.Equal(new[] { "main-menu show True False", "main-menu hide False False" }, seen);
        Assert.True(GUIController.instance.mailBtt.isEnabled);
        // One more interval of TimeBetweenAds brings another show and hide, making four entries.
        Engine.RunSeconds(Object.FindObjectOfType<AppEventHandler>().TimeBetweenAds + 0.1f);
        Assert.Equal(4, seen.Count);

        seen.Clear();
        // Each race is lost by setting life to 0 and waiting out saveMeTime until the score panel
        // shows; the list must stay empty until the last of RacesBetweenAds races.
        for (int race = 1; race <= AppEventHandler.RacesBetweenAds; race++)
        {
            Assert.Empty(seen);
            Play.Press("OnClickPlay");
            Engine.RunSeconds(3f);
            GameAttribute.gameAttribute.life = 0;
            Engine.RunSeconds(GameController.Instance.saveMeTime + 0.1f);
            Assert.True(GUIController.instance.panelScore.activeSelf);
            Play.Press("OnClickGPHome");
        }
        Assert.Equal(new[] { "score-menu show True False", "score-menu hide False False" }, seen);

        // No ads once they were bought.
        ShopCharacter.instance.BuyNoAds();
        // After buying no ads, another 31 s of running adds no interstitial request.
        int shown = Count("showHZInterstitialAd");
        Engine.RunSeconds(31f);
        Assert.Equal(shown, Count("showHZInterstitialAd"));
    }

    /// <summary>
    /// Clears the cached current user by reflection, so Generate builds a new one instead of
    /// returning the old instance.
    /// </summary>
    static User NewUser()
    {
        Play.SetStaticField(typeof(User), "currentUser", null);
        User user = User.Generate();
        // The id is filled in asynchronously, so this waits up to 2000 ms and fails the test if it
        // stays empty.
        Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(user.Id), 2000));
        return user;
    }

    // The user id, saved, from the server's development versions, or a new Guid.
    [Fact]
    public void UserIdIsSavedTestOrANewGuid()
    {
        Play.Start();
        ParseObject development = new ParseObject("DevelopmentVersion");
        development["bundleVersion"] = AppEventHandler.bundleVersion;
        ParseObject.StoreForTest(development);
        User user = NewUser();
        // A second Generate returns the cached user, not a new one.
        Assert.Same(user, User.Generate());
        Assert.Equal("Test", user.Id);
        // The id "Test" comes from the development version matching the app's bundle version, and
        // it is not saved until SaveIdIfNeeded runs.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("UserId"));
        user.SaveIdIfNeeded();
        Assert.Equal("Test", PlayerPrefs.GetString("UserId"));

        // A saved id is used as it is, and never saved again.
        PlayerPrefs.SetString("UserId", "saved-id");
        user = NewUser();
        Assert.Equal("saved-id", user.Id);
        PlayerPrefs.SetString("UserId", "other");
        // An id that was loaded from the prefs is not written again, so "other" stays in place.
        user.SaveIdIfNeeded();
        Assert.Equal("other", PlayerPrefs.GetString("UserId"));

        // Another version in development, or no answer from the server: a new Guid.
        PlayerPrefs.DeleteKey("UserId");
        development["bundleVersion"] = "0.0.1";
        // A development version that does not match, or a failed server query, both give a fresh
        // Guid.
        Assert.True(System.Guid.TryParse(NewUser().Id, out _));
        ParseObject.FailQueriesForTest = true;
        Assert.True(System.Guid.TryParse(NewUser().Id, out _));
    }
}
