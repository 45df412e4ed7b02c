// Stand-in for AlleTro.Bridge, the game's native bridge to the phone's services: Google Play
// billing, Heyzap ads, Google Play Games (sign-in, leaderboard, achievements), notifications,
// Google Analytics, share, mail, urls and store pages. None of them can be reached here:
// - the store answers unpaid: it does not load, and a purchase answers "billing unavailable".
//   Only a test's own call (LoadStoreForTest, SetProductPriceForTest, SetProductPurchasedForTest)
//   loads it, prices a product or marks a product bought; then purchases and consumes succeed;
// - a fetched ad is available, and showing it plays it through ("show", for a rewarded ad
//   "incentivized_result_complete", then "hide");
// - sign-in signs a local player in; reported scores and achievements are kept;
// - every call made to the native side is kept in Requests ("methodName arg1 arg2 ...") and most
//   are written to the console.
// As on a phone, where the native side answers through messages, the answers come on a later
// frame, raised from the Update of the Bridge in the scene, never inside the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace AlleTro
{
    public class Bridge : MonoBehaviour
    {
        const string BillingUnavailable = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
        const string ItemUnavailable = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
        const string ItemNotOwned = "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";

        public delegate void TransactionCompleteHandler(string state, string productIdentifier, string error, bool isSuccess);
        public delegate void ProductConsumedHandler(bool isSuccess, string productIdentifier, string error);
        public delegate void AdDisplayListener(string state, string tag);

        public static event TransactionCompleteHandler OnTransactionComplete;
        public static event ProductConsumedHandler OnProductConsumed;
        public static event Action<bool> OnBillingConnected;            // isSuccess
        public static event Action<bool> OnRetrieveProductFinished;     // isSuccess
        public static event Action<bool> OnGameCenterAuth;              // resultIsSucceeded
        public static event Action<bool, int> OnScoreLoaded;            // resultIsSucceeded, loadedScore
        public static event Action<List<AchievementInfo>> OnAchievementsLoaded;
        public static event Action OnPlayerDisconnected;
        public static event AdDisplayListener InterstitialAdDisplayListenerDelegate;
#pragma warning disable CS0414   // no script shows a video ad, so nothing raises this one
        public static event AdDisplayListener VideoAdDisplayListenerDelegate;
#pragma warning restore CS0414
        public static event AdDisplayListener IncentivizedAdDisplayListenerDelegate;

        // Every call made to the native side, "methodName arg1 arg2 ...", in order.
        public static readonly List<string> Requests = new List<string>();
        // The local notifications now scheduled, "seconds text".
        public static readonly List<string> ScheduledNotifications = new List<string>();
        // The achievements registered or unlocked.
        static readonly List<AchievementInfo> Achievements = new List<AchievementInfo>();
        // The best score reported to each leaderboard.
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static bool IsStoreLoaded { get; private set; }
        public static bool IsConnected { get; private set; }
        public static bool IsPlayerConnected { get; private set; }

        static readonly HashSet<string> products = new HashSet<string>();
        static readonly List<string> purchased = new List<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static readonly HashSet<string> interstitialAds = new HashSet<string>();
        static readonly HashSet<string> incentivizedAds = new HashSet<string>();

        // The native side's answers, each due on a frame after the one it was given in.
        struct Answer
        {
            public int givenAt;
            public Action raise;
        }
        static readonly List<Answer> answers = new List<Answer>();

        void Update()
        {
            for (int i = 0; i < answers.Count;)
            {
                if (answers[i].givenAt != Time.frameCount)
                {
                    Action raise = answers[i].raise;
                    answers.RemoveAt(i);
                    raise();
                }
                else
                {
                    i++;
                }
            }
        }

        static void Later(Action raise)
        {
            answers.Add(new Answer { givenAt = Time.frameCount, raise = raise });
        }

        static void Record(bool toConsole, string method, params object[] args)
        {
            string line = method;
            foreach (object arg in args)
            {
                line += " " + Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
            Requests.Add(line);
            if (toConsole) Debug.Log("[Bridge] " + line);
        }

        static bool Billing { get { return IsStoreLoaded && IsConnected; } }

        #region Test hooks

        // The store loads and billing connects (OnBillingConnected(true) on a later frame).
        public static void LoadStoreForTest()
        {
            IsStoreLoaded = true;
            IsConnected = true;
            Later(() => { if (OnBillingConnected != null) OnBillingConnected(true); });
        }

        public static void SetProductPriceForTest(string id, string localizedPrice)
        {
            prices[id] = localizedPrice;
        }

        // The player's account owns the product (or no longer does).
        public static void SetProductPurchasedForTest(string id, bool isPurchased)
        {
            purchased.Remove(id);
            if (isPurchased) purchased.Add(id);
        }

        // The player signs out of Google Play Games (OnPlayerDisconnected on a later frame).
        public static void DisconnectPlayerForTest()
        {
            Later(() =>
            {
                IsPlayerConnected = false;
                if (OnPlayerDisconnected != null) OnPlayerDisconnected();
            });
        }

        // Clears the bridge's static state: call it before building another scene.
        public static void ResetForTest()
        {
            Requests.Clear();
            ScheduledNotifications.Clear();
            Achievements.Clear();
            Scores.Clear();
            IsStoreLoaded = IsConnected = IsPlayerConnected = false;
            products.Clear();
            purchased.Clear();
            prices.Clear();
            interstitialAds.Clear();
            incentivizedAds.Clear();
            answers.Clear();
            OnTransactionComplete = null;
            OnProductConsumed = null;
            OnBillingConnected = null;
            OnRetrieveProductFinished = null;
            OnGameCenterAuth = null;
            OnScoreLoaded = null;
            OnAchievementsLoaded = null;
            OnPlayerDisconnected = null;
            InterstitialAdDisplayListenerDelegate = null;
            VideoAdDisplayListenerDelegate = null;
            IncentivizedAdDisplayListenerDelegate = null;
        }

        #endregion

        #region Billing

        public static void addProduct(string productId)
        {
            products.Add(productId);
            Record(false, "addProduct", productId);
        }

        public static void addEventListener(string eventName)
        {
            Record(false, "addEventListener", eventName);
        }

        public static void SubscribeInAppPurchases()
        {
            Record(false, "SubscribeInAppPurchases");
        }

        // The store does not load here (only LoadStoreForTest loads it).
        public static void loadStore()
        {
            Record(true, "loadStore");
        }

        public static void RetrieveProducDetails()
        {
            Record(true, "RetrieveProducDetails");
            bool loaded = Billing;
            Later(() => { if (OnRetrieveProductFinished != null) OnRetrieveProductFinished(loaded); });
        }

        // Unpaid: "billing unavailable". With billing connected, or a product the account owns,
        // the purchase goes through (an unknown product is unavailable).
        public static void buyProduct(string productId)
        {
            Record(true, "buyProduct", productId);
            string error = string.Empty;
            if (!purchased.Contains(productId))
            {
                if (!Billing) error = BillingUnavailable;
                else if (!products.Contains(productId)) error = ItemUnavailable;
                else purchased.Add(productId);
            }
            bool success = error.Length == 0;
            Later(() =>
            {
                if (OnTransactionComplete != null) OnTransactionComplete(success ? "PURCHASED" : "FAILED", productId, error, success);
            });
        }

        // Uses up a bought product (OnProductConsumed on a later frame).
        public static void Consume(string productId)
        {
            Record(true, "Consume", productId);
            string error = string.Empty;
            if (!purchased.Remove(productId)) error = Billing ? ItemNotOwned : BillingUnavailable;
            bool success = error.Length == 0;
            Later(() => { if (OnProductConsumed != null) OnProductConsumed(success, productId, error); });
        }

        // The products the account owns come back as completed transactions; unpaid, none.
        public static void restorePurchases()
        {
            Record(true, "restorePurchases");
            foreach (string productId in purchased.ToArray())
            {
                Later(() => { if (OnTransactionComplete != null) OnTransactionComplete("RESTORED", productId, string.Empty, true); });
            }
        }

        public static bool IsProductPurchased(string productId)
        {
            return purchased.Contains(productId);
        }

        // The price a test gave the product, else the empty text (no store to ask).
        public static string getProductLocalizedPrice(string productId)
        {
            string price;
            return prices.TryGetValue(productId, out price) ? price : string.Empty;
        }

        #endregion

        #region Ads

        public static void startHeyzapAds(string publisherId, string options)
        {
            Record(true, "startHeyzapAds", publisherId, options);
        }

        public static void setDisplayListenerHeyzapAds(string listenerName)
        {
            Record(false, "setDisplayListenerHeyzapAds", listenerName);
        }

        public static void fetchHZInterstitialAd(string tag)
        {
            Record(true, "fetchHZInterstitialAd", tag);
            interstitialAds.Add(tag);
        }

        public static void fetchHZVideoAd(string tag)
        {
            Record(true, "fetchHZVideoAd", tag);
        }

        public static void fetchHZIncentivizedAd(string tag)
        {
            Record(true, "fetchHZIncentivizedAd", tag);
            incentivizedAds.Add(tag);
        }

        public static bool isAvailableHZIncentivizedAd(string tag)
        {
            return incentivizedAds.Contains(tag);
        }

        // A fetched ad plays ("show", "hide") and must be fetched again; otherwise "failed".
        public static void showHZInterstitialAd(string tag)
        {
            Record(true, "showHZInterstitialAd", tag);
            string[] states = interstitialAds.Remove(tag) ? new[] { "show", "hide" } : new[] { "failed" };
            foreach (string state in states)
            {
                Later(() => { if (InterstitialAdDisplayListenerDelegate != null) InterstitialAdDisplayListenerDelegate(state, tag); });
            }
        }

        // A fetched rewarded ad plays through ("show", "incentivized_result_complete", "hide") and
        // must be fetched again; otherwise "failed".
        public static void showHZIncentivizedAd(string tag)
        {
            Record(true, "showHZIncentivizedAd", tag);
            string[] states = incentivizedAds.Remove(tag) ? new[] { "show", "incentivized_result_complete", "hide" } : new[] { "failed" };
            foreach (string state in states)
            {
                Later(() => { if (IncentivizedAdDisplayListenerDelegate != null) IncentivizedAdDisplayListenerDelegate(state, tag); });
            }
        }

        #endregion

        #region Google Play Games

        // Signs the local player in (OnGameCenterAuth(true), then OnAchievementsLoaded, on a later frame).
        public static void initGameCenterManager()
        {
            Record(true, "initGameCenterManager");
            Later(() =>
            {
                IsPlayerConnected = true;
                if (OnGameCenterAuth != null) OnGameCenterAuth(true);
                if (OnAchievementsLoaded != null) OnAchievementsLoaded(Achievements.ConvertAll(a => new AchievementInfo(a.Id, a.Obtained)));
            });
        }

        public static void reportScore(long score, string leaderboardId)
        {
            Record(true, "reportScore", score, leaderboardId);
            long best;
            if (!Scores.TryGetValue(leaderboardId, out best) || score > best) Scores[leaderboardId] = score;
        }

        // The best score reported to the leaderboard (OnScoreLoaded on a later frame; fails signed out).
        public static void loadCurrentPlayerScore(string leaderboardId)
        {
            Record(true, "loadCurrentPlayerScore", leaderboardId);
            Later(() =>
            {
                long best;
                Scores.TryGetValue(leaderboardId, out best);
                if (OnScoreLoaded != null) OnScoreLoaded(IsPlayerConnected, IsPlayerConnected ? (int)best : 0);
            });
        }

        public static void showLeaderboard(string leaderboardId)
        {
            Record(true, "showLeaderboard", leaderboardId);
        }

        public static void RegisterAchievement(string achievementId)
        {
            Record(false, "RegisterAchievement", achievementId);
            FindAchievement(achievementId);
        }

        public static void UnlockAchievement(string achievementId)
        {
            Record(true, "UnlockAchievement", achievementId);
            FindAchievement(achievementId).Obtained = true;
        }

        static AchievementInfo FindAchievement(string achievementId)
        {
            AchievementInfo achievement = Achievements.Find(a => a.Id == achievementId);
            if (achievement == null)
            {
                achievement = new AchievementInfo(achievementId, false);
                Achievements.Add(achievement);
            }
            return achievement;
        }

        #endregion

        #region Notifications

        public static void RegisterForRemoteNotifications()
        {
            Record(true, "RegisterForRemoteNotifications");
        }

        public static void RequestNotificationPermissions()
        {
            Record(true, "RequestNotificationPermissions");
        }

        public static void ScheduleNotification(int seconds, string message, bool playSound, int badgeNumber)
        {
            Record(true, "ScheduleNotification", seconds, message, playSound, badgeNumber);
            ScheduledNotifications.Add(seconds.ToString(CultureInfo.InvariantCulture) + " " + message);
        }

        public static void CancelAllLocalNotifications()
        {
            Record(true, "CancelAllLocalNotifications");
            ScheduledNotifications.Clear();
        }

        public static void ApplicationIconBadgeNumber(int number)
        {
            Record(true, "ApplicationIconBadgeNumber", number);
        }

        #endregion

        #region Analytics

        public static void EnableAdvertisingIdCollection(bool enable)
        {
            Record(true, "EnableAdvertisingIdCollection", enable);
        }

        public void StartSessionGoogleAnalytics(bool start)
        {
            Record(true, "StartSessionGoogleAnalytics", start);
        }

        public void logScreenGoogleAnalytics(string screenName)
        {
            Record(true, "logScreenGoogleAnalytics", screenName);
        }

        public void logEventGoogleAnalytics(string category, string action)
        {
            Record(true, "logEventGoogleAnalytics", category, action);
        }

        public void logEventGoogleAnalytics(string category, string action, string label)
        {
            Record(true, "logEventGoogleAnalytics", category, action, label);
        }

        public void logRealMoneyPurchase(string item, int quantity, string category, string price)
        {
            Record(true, "logRealMoneyPurchase", item, quantity, category, price);
        }

        public void logSoftCurrencyPurchase(string item, string price, string purchases)
        {
            Record(true, "logSoftCurrencyPurchase", item, price, purchases);
        }

        #endregion

        #region Share, mail, urls, store pages

        public static void startShareIntent(string title, string text)
        {
            Record(true, "startShareIntent", title, text);
        }

        public static void sendMail(string subject, string to)
        {
            Record(true, "sendMail", subject, to);
        }

        public static void openUrl(string url)
        {
            Record(true, "openUrl", url);
        }

        public static void viewStoreProduct(string url)
        {
            Record(true, "viewStoreProduct", url);
        }

        #endregion
    }
}
