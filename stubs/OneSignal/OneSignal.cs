// Stand-in for the OneSignal push SDK: plain. Init and the observers are kept; there is no player
// id (not subscribed) until a test sets one (OneSignal.SetTestPlayerId); a test or the host opens
// a notification with OneSignal.OpenNotification, which reaches the kept opened-handler a frame later.
using UnityEngine;

public class OneSignal
{
    public enum LOG_LEVEL { NONE, VERBOSE }
    public enum OSInFocusDisplayOption { InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public class UnityBuilder
    {
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate) => this;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit() => builder = this;
    }

    static UnityBuilder builder;
    static string playerId;

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    public static event PermissionObservable permissionObserver;
    public static event SubscriptionObservable subscriptionObserver;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) => new UnityBuilder();

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel) { }

    public static void EnableSound(bool enable) { }

    public static void EnableVibrate(bool enable) { }

    public static void ClearOneSignalNotifications() { }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() => new OSPermissionSubscriptionState
    {
        subscriptionStatus = Subscription(playerId),
    };

    static OSSubscriptionState Subscription(string id) => new OSSubscriptionState
    {
        userId = id,
        subscribed = id != null,
    };

    /// <summary>Test-only: the device is granted push and registers with this player id (null:
    /// unregistered); the permission and subscription observers hear of the change.</summary>
    public static void SetTestPlayerId(string id)
    {
        string old = playerId;
        playerId = id;
        if ((old == null) != (id == null))
            permissionObserver?.Invoke(new OSPermissionStateChanges());
        subscriptionObserver?.Invoke(new OSSubscriptionStateChanges());
    }

    /// <summary>The user taps a notification: the opened-handler kept at init gets it a frame
    /// later. False when no handler was kept.</summary>
    public static bool OpenNotification(string title = "Notification")
    {
        var handler = builder?.notificationOpenedDelegate;
        if (handler == null) return false;
        var result = new OSNotificationOpenedResult();
        Engine.NextFrame(() => handler(result));
        return true;
    }
}

public class OSNotification
{
}

public class OSNotificationOpenedResult
{
}

public class OSSubscriptionState
{
    public string userId;
    public bool subscribed;
}

public class OSPermissionStateChanges
{
}

public class OSSubscriptionStateChanges
{
}

public class OSPermissionSubscriptionState
{
    public OSSubscriptionState subscriptionStatus;
}
