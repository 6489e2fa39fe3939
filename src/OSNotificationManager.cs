/*
 * Keeps one persistent OneSignal push manager across scenes. Start initialises OneSignal with the
 * notification handlers and turns on sound and vibration after a one-second delay. Opening a
 * notification loads the notifications scene on top of the current scene, but only for a logged-in
 * user. Each frame, while the stored device token still equals the fixed value checked in Update,
 * it tries to replace that token with the OneSignal user id and send it to the server.
 */
using UnityEngine;
using System;
using AssemblyCSharp;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OSNotificationManager : MonoBehaviour
{

  private RestClient RClient;
  private static OSNotificationManager instance = null;
  private string PlayerId;


  public static OSNotificationManager Instance
  {
    get { return instance; }
  }

  void Awake()
  {
    // The first instance survives scene loads; any later copy created by reloading a scene
    // destroys its own GameObject.
    if (instance != null && instance != this)
    {
      Destroy(gameObject);
    }
    else
    {
      instance = this;
      DontDestroyOnLoad(gameObject);
    }
  }

  // Use this for initialization
  void Start()
  {

    // Needs a RestClient on the same GameObject; UpdateDeviceToken uses it.
    RClient = GetComponent<RestClient>();

    OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

    OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
           .HandleNotificationReceived(HandleNotificationReceived)
           .HandleNotificationOpened(HandleNotificationOpened)
           .EndInit();

    OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

    // Adds observers to the one signal so that push notifications are tracked 
    OneSignal.permissionObserver += OneSignal_permissionObserver;
    OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;
    if (!Application.isEditor)
    {
      var deviceState = OneSignal.GetPermissionSubscriptionState();
    }

    // ConfigSettings runs one second after Start rather than at once.
    Invoke("ConfigSettings", 1.0f);
  }

  void ConfigSettings()
  {
    OneSignal.EnableSound(true);
    OneSignal.EnableVibrate(true);
  }

  // Gets called when there is a change on the device subscription
  private void OneSignal_subscriptionObserver(OSSubscriptionStateChanges stateChanges)
  {
  }

  // Gets called when there is a change in the device permission
  private void OneSignal_permissionObserver(OSPermissionStateChanges stateChanges)
  {
  }

  // Gets called when the app receives a push notification
  private static void HandleNotificationReceived(OSNotification notification)
  {
  }

  // Gets called when the user clicks on the push notification
  public void HandleNotificationOpened(OSNotificationOpenedResult result)
  {
    // Notifications are cleared whether or not the user is logged in.
    OneSignal.ClearOneSignalNotifications();
    if (Config.GetLoggedIn())
    {
      this.LoadSceneAdditive(Scenes.NOTIFICATIONS);
      Debug.Log("Notification list loaded");
    }
  }
  void LoadSceneAdditive(string scene)
  {
    // The additive mode keeps the current scene loaded underneath.
    SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
  }

  // Update is called once per frame
  void Update()
  {
    //check for the token
    if ((Config.GetDeviceToken() == "123456") && (!Application.isEditor))
    {
      // This runs only outside the editor while the stored token equals the fixed value; once the
      // user id is stored, the check fails and polling stops.
      PlayerId = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
      if (OneSignal.GetPermissionSubscriptionState().subscriptionStatus.subscribed == true)
      {
        if (PlayerId != null)
        {
          // The token is saved locally even if no user is logged in; in that case it is not sent
          // to the server.
          Config.SetDeviceToken(PlayerId);
          if (Config.GetLoggedIn())
          {
            UpdateDeviceToken();
          }
        }
      }
    }
  }

  private void UpdateDeviceToken()
  {
    String deviceToken = Config.GetDeviceToken();
    if (deviceToken != "123456")
    {
      LoginResponse.LoginModel loginInfo = Config.GetLoginData();
      // Uses the user id from the saved login data.
      RClient.UpdateDeviceToken(loginInfo.response.data.id.ToString(), deviceToken,

           (response) =>
           {

           }, (message) =>
           {
             // Resetting the token makes Update's check true again, so the update is retried on a
             // later frame.
             Config.SetDeviceToken("123456");
           });
    }
  }

}
