// Stand-in for the Plugin.FirebasePushNotification package (not served here). No push service
// exists here: registering issues a fresh device token, and the phone stand-in (stubs/Host) raises
// the notification-opened event when the user taps a delivered notification.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationManager();
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }
        void RegisterForPushNotifications();
        void UnregisterForPushNotifications();
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        public string Token { get; private set; }

        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        public void RegisterForPushNotifications() => Token = Guid.NewGuid().ToString("N");

        public void UnregisterForPushNotifications() => Token = null;

        /// <summary>
        /// Called by the device when the user taps a notification carrying this data.
        /// </summary>
        public void NotificationOpened(IDictionary<string, object> data) =>
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }
}
