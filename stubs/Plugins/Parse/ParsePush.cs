// Stand-in for the Parse SDK's ParsePush: push notifications from the game's Parse server. No
// server sends any here.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    public static class ParsePush
    {
#pragma warning disable CS0414   // no server sends a push here, so nothing raises this one
        public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;
#pragma warning restore CS0414

        public static Task UnsubscribeAsync(string channel)
        {
            Debug.Log("[Parse] unsubscribe from channel " + channel);
            return Task.CompletedTask;
        }

        public static void ResetForTest()
        {
            ParsePushNotificationReceived = null;
        }
    }

    public class ParsePushNotificationEventArgs : EventArgs
    {
        public string StringPayload { get; }
    }
}
