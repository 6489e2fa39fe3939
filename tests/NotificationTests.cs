/*
 * Drives the game through the shared Play helpers and asserts on the returned screen text and on
 * the log the game writes. StartAndSubscribe wraps the debug sink to collect log lines and starts
 * the game with no push id, then sets one, so registration happens while the game is running. The
 * push test checks that the device token is sent to the server only when logged in, and that an
 * opened notification leads anywhere only then. The Facebook test checks that a missing profile
 * fails on both screens and that one profile maps to one server user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>The device's outside services: push notifications and Facebook sign-in.</summary>
    public class NotificationTests
    {
        /// <summary>Starts the game and lets the push service register the device; answers the game's log.</summary>
        static List<string> StartAndSubscribe(string playerId)
        {
            // Keeps the existing sink so the wrapper on the next line still forwards every line to
            // it.
            var (log, sink) = (new List<string>(), Debug.Sink);
            Debug.Sink = line => { log.Add(line); sink(line); };
            // With no id at start, any token registration in the log must come from the id set
            // after Start.
            OneSignal.SetTestPlayerId(null);
            Start();
            OneSignal.SetTestPlayerId(playerId);
            // The short wait lets the running game pick up the id before the token is read back.
            Do("wait 0.1");
            Assert.Equal(playerId, Config.GetDeviceToken());
            return log;
        }

        [Fact]
        public void Push_TheTokenIsSavedAndSentOnlyWhenLoggedIn_AnOpenedNotificationOpensNotifications()
        {
            // The finally block clears the test id, so a later test starts unsubscribed.
            try
            {
                NewDevice();
                var log = StartAndSubscribe("push-1");
                // Logged out, the token is stored on the device but no updateToken request is
                // made.
                Assert.DoesNotContain(log, l => l.Contains("updateToken"));
                OneSignal.OpenNotification("Hi");
                Assert.StartsWith("[scenes: SplashScene]", Do("wait 0.1"));

                NewDevice();
                LogIn();
                log = StartAndSubscribe("push-2");
                // After LogIn, the same subscription produces a server response confirming the
                // token update.
                Assert.Contains(log, l => l.StartsWith("Response") && l.Contains("Device token updated"));
                OneSignal.OpenNotification("Hi");
                // The notifications scene opens on top of the splash scene, unlike the logged-out
                // case above.
                Assert.StartsWith("[scenes: SplashScene, Notifications", Do("wait 0.1"));
            }
            finally { OneSignal.SetTestPlayerId(null); }
        }

        [Fact]
        public void Facebook_CancelledFailsOnBothScreens_AProfileLogsInOnTheServerAndOpensTerms()
        {
            NewDevice();
            // A new random id makes each run create a new user on the server.
            string id = "fb" + Guid.NewGuid().ToString("N");
            try
            {
                // A null profile stands for a cancelled sign-in.
                FB.TestProfile = null;
                Open("RegisterScene");
                Assert.Contains("TextMessage: Facebook Login Failed", Do("click FacebookButton"));
                Open("LoginScene");
                Assert.Contains("TextMessage: Facebook Login Failed", Do("click FacebookButton"));

                FB.TestProfile = new Dictionary<string, object> { ["id"] = id, ["first_name"] = "Fay", ["last_name"] = "Moss" };
                // LoginScene is still open here, so this sign-in succeeds from the login screen.
                Assert.Contains("[scenes: TermsOfUseScene]", Do("click FacebookButton"));
                var user = Config.GetLoginData().response.data;
                Assert.Equal(("Fay", "social"), (user.first_name, user.login_type));

                Open("RegisterScene");
                Assert.Contains("[scenes: TermsOfUseScene]", Do("click FacebookButton"));
                // The register screen reaches the same server user instead of creating a second
                // one.
                Assert.Equal(user.id, Config.GetLoginData().response.data.id);
            }
            finally { FB.TestProfile = null; }
        }
    }
}
