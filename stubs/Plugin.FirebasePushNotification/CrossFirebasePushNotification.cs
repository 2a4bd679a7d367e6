// Stands in for Plugin.FirebasePushNotification on the phone: the push token the phone holds.
using System;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationManager
    {
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }
}
