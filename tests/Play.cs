// Runs the game as the host does, against the server stand-in started in-process on free ports
// and reached through the https_proxy setting, its certificate trusted through SSL_CERT_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Play
    {
        static readonly Lazy<string> Server = new Lazy<string>(() =>
        {
            var certificate = Environment.GetEnvironmentVariable("SSL_CERT_FILE"); // set in Tests.runsettings
            var app = GameServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0;https://127.0.0.1:0", "--cert", certificate });
            app.StartAsync().GetAwaiter().GetResult();
            var url = app.Urls.First(u => u.StartsWith("http:"));
            Environment.SetEnvironmentVariable("https_proxy", url);
            return url;
        });

        /// <summary>A fresh device: no saved settings, nothing loaded; the layouts registered.</summary>
        public static void NewDevice()
        {
            _ = Server.Value;
            Debug.Sink = line => { if (line.StartsWith("Exception")) Console.Error.WriteLine(line); };
            Engine.Reset();
            PhotonNetwork.ResetServer();
            com.game.sybero.PlayerLocationService.listener = null;
            // A new launch: Unity IAP is initialised again, with the new store screen as its listener.
            typeof(IAPPurchaser).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            PlayerPrefs.Reload();
            Host.Layouts.Register();
        }

        /// <summary>Starts the game from its first scene, as the host does (after the last run quit and saved).</summary>
        public static string Start()
        {
            PlayerPrefs.Save();
            Engine.Reset();
            PlayerPrefs.Reload();
            Host.Commands.Start();
            return Host.Commands.Screen();
        }

        public static string Open(string scene)
        {
            Engine.LoadNow(scene);
            Engine.RunUntilIdle();
            return Host.Commands.Screen();
        }

        public static string Do(params string[] commands)
        {
            string screen = null;
            foreach (var c in commands) screen = Host.Commands.Execute(c);
            return screen;
        }

        /// <summary>Posts a form to the server stand-in as the game does, and answers its text.</summary>
        public static string Post(string endpoint, params (string key, string value)[] fields)
        {
            _ = Server.Value;
            using var client = new HttpClient();
            var content = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.key, f.value)));
            return client.PostAsync(Server.Value + "/admin/api/users/" + endpoint + ".json", content).Result.Content.ReadAsStringAsync().Result;
        }

        public static string Email() => "player" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";

        /// <summary>A new player, signed up and logged in through the login screen; answers the email.</summary>
        public static string LogIn()
        {
            var email = Email();
            SignUp(email, "secret123");
            Open("LoginScene");
            Do("type InputUserEmail " + email, "type InputUserPassword secret123", "click ButtonLogin");
            Config.SetLoggedIn(true);
            return email;
        }

        /// <summary>A signed-up player with the given email and password.</summary>
        public static void SignUp(string email, string password)
            => Post("signup", ("email", email), ("username", email), ("password", password), ("confirm_password", password),
                ("first_name", "Ann"), ("last_name", "Lee"), ("user_type", "self"));
    }
}
