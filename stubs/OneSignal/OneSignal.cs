// Stand-in for the OneSignal push SDK: plain. Init and the observers are kept; there is no player
// id (not subscribed) until a test sets one (OneSignal.SetTestPlayerId); a test or the host opens
// a notification with OneSignal.OpenNotification, which reaches the kept opened-handler a frame later.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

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
    public static LOG_LEVEL LogLevel { get; private set; }
    public static bool SoundEnabled { get; private set; } = true;
    public static bool VibrateEnabled { get; private set; } = true;
    public static bool Initialized => builder != null;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
        => new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel) => LogLevel = inLogLevel;

    public static void EnableSound(bool enable) => SoundEnabled = enable;

    public static void EnableVibrate(bool enable) => VibrateEnabled = enable;

    public static void ClearOneSignalNotifications() { }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() => new OSPermissionSubscriptionState
    {
        permissionStatus = Permission(playerId),
        subscriptionStatus = Subscription(playerId),
    };

    static OSPermissionState Permission(string id) => new OSPermissionState
    {
        hasPrompted = id != null,
        status = id != null ? OSNotificationPermission.Authorized : OSNotificationPermission.NotDetermined,
    };

    static OSSubscriptionState Subscription(string id) => new OSSubscriptionState
    {
        userId = id,
        pushToken = id,
        subscribed = id != null,
        userSubscriptionSetting = true,
    };

    /// <summary>Test-only: the device is granted push and registers with this player id (null:
    /// unregistered); the permission and subscription observers hear of the change.</summary>
    public static void SetTestPlayerId(string id)
    {
        string old = playerId;
        playerId = id;
        if ((old == null) != (id == null))
            permissionObserver?.Invoke(new OSPermissionStateChanges { from = Permission(old), to = Permission(id) });
        subscriptionObserver?.Invoke(new OSSubscriptionStateChanges { from = Subscription(old), to = Subscription(id) });
    }

    /// <summary>The user taps a notification: the opened-handler kept at init gets it a frame
    /// later. False when no handler was kept.</summary>
    public static bool OpenNotification(string title = "Notification", string body = "", Dictionary<string, object> additionalData = null)
    {
        var handler = builder?.notificationOpenedDelegate;
        if (handler == null) return false;
        var notification = new OSNotification
        {
            isAppInFocus = true,
            shown = true,
            displayType = inFocusDisplayType,
            payload = new OSNotificationPayload
            {
                notificationID = System.Guid.NewGuid().ToString(),
                title = title,
                body = body,
                additionalData = additionalData ?? new Dictionary<string, object>(),
            },
        };
        var result = new OSNotificationOpenedResult
        {
            action = new OSNotificationAction { type = OSNotificationAction.ActionType.Opened },
            notification = notification,
        };
        Engine.NextFrame(() => handler(result));
        return true;
    }
}

public class OSNotificationPayload
{
    public string notificationID;
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public bool isAppInFocus;
    public bool shown;
    public OneSignal.OSInFocusDisplayOption displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationAction
{
    public enum ActionType { Opened, ActionTaken }
    public string actionID;
    public ActionType type;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}

public class OSPermissionStateChanges
{
    public OSPermissionState to, from;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to, from;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}
