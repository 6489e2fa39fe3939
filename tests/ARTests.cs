/*
 * Plays the three AR scenes end to end against the game server. Each test logs in a fresh player
 * with a GPS fix and uses direct server calls to choose a coin, another player or a mystery box.
 * It then opens the scene and flicks the coin at the target, which Flick finds by name in the
 * screen text that Open and Do return. Outcomes are checked both in the message on screen and in
 * totals fetched straight from the server, and Ok or Back must lead back to DemoMapScene. The
 * error test sets the server's shared Unavailable flag and clears it again when it is done.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AssemblyCSharp;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class ARTests
    {
        /// <summary>A logged-in player with a first fix; answers the id the server knows them by.</summary>
        static string Player()
        {
            NewDevice();
            LogIn();
            Do("gps 26.7864 75.8205");
            return Config.GetLoginData().response.data.id.ToString();
        }

        /// <summary>The first coin the server places around the player, chosen as a tap on the map chooses it; answers its satoshi.</summary>
        static int ChooseCoin(string user)
        {
            var coin = JObject.Parse(Post("generateRandomPoints", ("user_id", user), ("latitude", "26.7864"), ("longitude", "75.8205")))["response"]["data"][0];
            Config.SetSelectedCoin((int)coin["id"]);
            // The value is the first space-separated word of the title, so a title starting "25 "
            // answers 25; int.Parse throws if that word is not a number.
            return int.Parse(((string)coin["title"]).Split(' ')[0]);
        }

        /// <summary>A flick from the coin toward the point where the screen shows the target.</summary>
        static string Flick(string screen, string target)
        {
            // Each " name at x y" in the screen text becomes an entry keyed by name; a name that
            // appears twice makes ToDictionary throw, and a target missing from the screen makes
            // the lookup below throw.
            var at = Regex.Matches(screen, @" (\S+) at (\d+) (\d+)").ToDictionary(m => m.Groups[1].Value, m => (x: int.Parse(m.Groups[2].Value), y: int.Parse(m.Groups[3].Value)));
            var (coin, to) = (at["flickCoin"], at[target]);
            // The flick ends halfway to the target: a coin at 540 295 and a target at 540 95 give
            // "flick 540 295 540 195".
            return Do($"flick {coin.x} {coin.y} {(coin.x + to.x) / 2} {(coin.y + to.y) / 2}");
        }

        static AudioSource Sound => GameObject.Find("CoinAudioSource").GetComponent<AudioSource>();

        static int Satoshi(string user) => (int)JObject.Parse(Post("getMyTotalCoins", ("user_id", user)))["response"]["data"]["satoshi"];

        [Fact]
        public void Catch_AHitSparklesPaysTheCoinAndOkReturnsToTheMapAndReconnects()
        {
            var user = Player();
            int value = ChooseCoin(user);
            var screen = Open("ARScene");
            Assert.Contains("Coin flickCoin at 540 295", screen);
            Flick(screen, "bitcoin-target");
            Assert.DoesNotContain("bitcoin-target", Do("wait 0.5"));
            Assert.True(Sound.isPlaying);
            Assert.True(GameObject.Find("StarImage").activeSelf);

            Assert.Contains($"TextMessage: You have earned {value} satoshi", Do("wait 1"));
            Assert.Equal(value, Config.GetLoginData().response.data.satoshi);
            Assert.Contains("[scenes: DemoMapScene]", Do("click ButtonOk"));
            Assert.True(PhotonNetwork.connected);
        }

        [Fact]
        public void Catch_AMissIsResetForAnotherThrow_ASecondHitPaysNothing_BackGoesToTheMap()
        {
            var user = Player();
            int value = ChooseCoin(user);
            Config.SetSoundEffectSetting(false);
            var screen = Open("ARScene");
            // A flick to the right misses; the coin is still away from 540 295 at 3.5 s and back
            // there by 4.5 s, which bounds when the reset happens.
            Do("flick 540 295 1000 295");
            Assert.DoesNotContain("flickCoin at 540 295", Do("wait 3.5"));
            Assert.Contains("flickCoin at 540 295", Do("wait 1"));

            Flick(screen, "bitcoin-target");
            Assert.Contains($"You have earned {value} satoshi", Do("wait 2"));
            Assert.False(Sound.isPlaying);
            Flick(screen, "bitcoin-target");
            // The screen still shows the first message after this second hit, so it is the server
            // total, unchanged at value, that proves nothing more was paid.
            Assert.Contains($"You have earned {value} satoshi", Do("wait 5"));
            Assert.Equal(value, Satoshi(user));

            // The same coin once more, as if the map still showed it: the server pays nothing.
            screen = Open("ARScene");
            Flick(screen, "bitcoin-target");
            Assert.Contains("You have earned 0 satoshi", Do("wait 2"));
            Assert.Equal(value, Satoshi(user));
            Assert.Contains("[scenes: DemoMapScene]", Do("click BackButton"));
        }

        [Fact]
        public void Attack_AHitShowsTheAttackAndOkReportsIt()
        {
            var user = Player();
            var other = (string)JObject.Parse(Post("signup", ("email", Email()), ("password", "secret123"), ("confirm_password", "secret123"),
                ("first_name", "Bob"), ("last_name", "Ray")))["response"]["data"]["id"];
            Post("updateUserScore", ("user_id", other), ("total_satosi", "50"));
            PlayerPrefs.SetInt("SelectedID", int.Parse(other));
            PlayerPrefs.SetInt("SelectedChar", 3);

            var screen = Open("UserARScene");
            Flick(screen, "Character3(Clone)");
            Assert.Contains("TextMessage: You have successfully attacked other player", Do("wait 2"));
            // The other player still has 50 before Ok, so the attack reaches the server only when
            // Ok is clicked; afterwards 10 has moved from them to the user.
            Assert.Equal(50, Satoshi(other));
            Assert.Contains("[scenes: DemoMapScene]", Do("click ButtonOk"));
            Assert.Equal(40, Satoshi(other));
            Assert.Equal(10, Satoshi(user));
        }

        [Fact]
        public void Box_AHitCapturesTheBox()
        {
            var user = Player();
            var box = (int)JObject.Parse(Post("getAllMistryBox", ("user_id", user), ("latitude", "26.7864"), ("longitude", "75.8205")))["response"]["data"][0]["id"];
            Config.SetSelectedBox(box);

            var screen = Open("BoxARScene");
            Flick(screen, "MysteryBox");
            Assert.Contains("TextMessage: You have captured a mystery box", Do("wait 2"));
            // The id is matched together with the comma after it, so a longer id that merely
            // starts with the same digits does not count.
            Assert.Contains($"\"id\":{box},", Post("getAllMyMistryBox", ("user_id", user)));
            Assert.Contains("[scenes: DemoMapScene]", Do("click ButtonOk"));
        }

        [Fact]
        public void AR_AServerErrorShowsItsMessage()
        {
            var user = Player();
            ChooseCoin(user);
            // Unavailable is shared server state, so the finally block clears it even when an
            // assertion fails and later tests still find the server up.
            GameServer.Server.Unavailable = true;
            try
            {
                foreach (var (scene, target) in new[] { ("ARScene", "bitcoin-target"), ("UserARScene", "Character0(Clone)"), ("BoxARScene", "MysteryBox") })
                {
                    Flick(Open(scene), target);
                    var screen = Do("wait 2");
                    // The attack scene reports to the server only on Ok, so its error appears
                    // after the click rather than after the wait.
                    if (scene == "UserARScene") screen = Do("click ButtonOk");
                    Assert.Contains("TextMessage: 503 Service Unavailable", screen);
                }
                Assert.Equal(0, Config.GetLoginData().response.data.satoshi);
            }
            finally { GameServer.Server.Unavailable = false; }
        }
    }
}
