// Stand-in for the Parse SDK's ParsePush: push notifications from the game's Parse server. No
// server sends any here; a test can deliver one with ReceiveForTest. Unsubscribed channels are kept.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    public static class ParsePush
    {
        public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

        // The channels the game unsubscribed from, in order.
        public static readonly List<string> Unsubscribed = new List<string>();

        public static Task UnsubscribeAsync(string channel)
        {
            Unsubscribed.Add(channel);
            Debug.Log("[Parse] unsubscribe from channel " + channel);
            return Task.CompletedTask;
        }

        // A push notification with this payload (its JSON text) reaches the game.
        public static void ReceiveForTest(string payload)
        {
            EventHandler<ParsePushNotificationEventArgs> handler = ParsePushNotificationReceived;
            if (handler != null) handler(null, new ParsePushNotificationEventArgs(payload));
        }

        public static void ResetForTest()
        {
            Unsubscribed.Clear();
            ParsePushNotificationReceived = null;
        }
    }

    public class ParsePushNotificationEventArgs : EventArgs
    {
        public ParsePushNotificationEventArgs(string payload)
        {
            StringPayload = payload;
        }

        public string StringPayload { get; private set; }
    }
}
