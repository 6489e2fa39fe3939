/*
 * Map scene tests. OnMap gives a fresh logged-in player with a GPS fix and the map loaded; the
 * tests then drive taps, GPS jumps, pinches and Photon events and check the scene list, Config and
 * PhotonNetwork. Tap turns an object's world position into screen coordinates, so the input takes
 * the same raycast path as a finger. InFront checks beforehand that such a raycast hits that
 * object. Metres measures the map distance between two objects from their ObjectPosition lat and
 * lon, and the fifty-metre and fifteen-kilometre rules are checked against it.
 */
using System;
using System.Globalization;
using System.Linq;
using com.game.sybero;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class MapTests
    {
        /// <summary>A logged-in player on the map with a first fix; answers the screen.</summary>
        static string OnMap()
        {
            NewDevice();
            LogIn();
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            // The three-second wait lets the first fix join the room and spawn the character
            // before the screen is read.
            return Do("wait 3");
        }

        static string Tap(GameObject go)
        {
            var at = Camera.main.WorldToScreenPoint(go.transform.position);
            // Invariant formatting keeps a decimal point in the tap command whatever the current
            // culture, which one test sets to a decimal comma.
            return Do(FormattableString.Invariant($"tap {at.x} {at.y}"));
        }

        /// <summary>Whether a tap on the object reaches it (nothing stands in front of it).</summary>
        static bool InFront(GameObject go)
            => Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(go.transform.position)), out var hit) && hit.transform.gameObject == go;

        static float Metres(GameObject a, GameObject b)
        {
            var (pa, pb) = (a.GetComponent<ObjectPosition>(), b.GetComponent<ObjectPosition>());
            // Both positions are narrowed from double to float before the distance call, so
            // distances carry float precision.
            return ClickController.calculate_Distance_Between_Two_Latlong((float)pa.lat_d, (float)pa.lon_d, (float)pb.lat_d, (float)pb.lon_d);
        }

        [Fact]
        public void Map_FirstFixJoinsOwnRoomSpawnsTheCharacterAndListsAll()
        {
            var screen = OnMap();
            // The first fix joins a room named by the player's id followed by public_room.
            Assert.Equal(Config.GetLoginData().response.data.id + "public_room", PhotonNetwork.room.Name);
            Assert.Contains("Character Character0(Clone) at 540 960", screen);
            Assert.DoesNotContain("PlayerName: All", screen);

            // ShowPlayers switches the player list, with its All entry, and its own label; a
            // second click hides the list again.
            screen = Do("click ShowPlayers");
            Assert.Contains("Label: Hide Players", screen);
            Assert.Contains("PlayerName: All", screen);
            Assert.DoesNotContain("PlayerName: All", Do("click ShowPlayers"));
        }

        [Fact]
        public void Map_OnADeviceWithADecimalCommaCoinsAndBoxesAreStillPlacedAroundThePlayer()
        {
            var culture = CultureInfo.CurrentCulture;
            // A culture with a decimal comma is set for the run and restored in finally, so later
            // tests keep the culture they had.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                OnMap();
                var player = GameObject.Find("Player");
                var placed = GameObject.FindGameObjectsWithTag("Coin").Concat(GameObject.FindGameObjectsWithTag("Box")).ToArray();
                // Eight coins and boxes appear in all, and each lies within 1000 metres of the
                // player, so none was misplaced under the comma culture.
                Assert.Equal(8, placed.Length);
                Assert.All(placed, spot => Assert.True(Metres(player, spot) < 1000));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Map_AfterCharacterSelectionFromTheMenuShowsTheNewCharacter()
        {
            OnMap();
            // Character selection is reached from the menu; after Done the map shows again with
            // Character1 in place of Character0.
            Do("click GameMenuButton", "click CustomCharacter", "click btnNext", "wait 2", "click btnDone");
            var screen = Do("wait 4");
            Assert.Contains("[scenes: DemoMapScene]", screen);
            Assert.Contains("Character Character1(Clone) at 540 960", screen);
        }

        [Fact]
        public void Map_SavedGroupIsTheRoomJoined()
        {
            NewDevice();
            LogIn();
            // A saved group with room_id 77 makes the map join room 77 instead of the player's
            // public room.
            PlayerPrefs.SetString("key_my_group", "{\"response\":{\"status\":1,\"data\":{\"room_id\":77}}}");
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            Do("wait 3");
            Assert.Equal("77", PhotonNetwork.room.Name);
        }

        [Fact]
        public void Map_TalkButtonsSetTheRecorderAndTheSendersMarkFollowsItsEvents()
        {
            OnMap();
            // The remote player's User property has the same JSON shape as a saved login, with id
            // 5, and CharNO 1.
            var bob = PhotonNetwork.AddRemotePlayer("Bob", new Hashtable { { "User", "{\"response\":{\"data\":{\"id\":5,\"first_name\":\"Bob\"}}}" }, { "CharNO", 1 } });
            Do("click ShowPlayers");
            var recorder = GameObject.FindGameObjectsWithTag("Character")[0].GetComponent<PhotonVoiceRecorder>();

            // Holding a player's talk button transmits on an audio group equal to that player's
            // Photon ID and sends others an event with that ID and true.
            Do("press Bob");
            Assert.True(recorder.Transmit);
            Assert.Equal((byte)bob.ID, recorder.AudioGroup);
            Assert.Equal(new object[] { bob.ID, true }, (object[])PhotonNetwork.SentToOthers.Last().content);
            Do("release Bob", "press All");
            // The All button uses audio group 100, and letting go stops transmitting.
            Assert.Equal((byte)100, recorder.AudioGroup);
            Do("release All");
            Assert.False(recorder.Transmit);

            // The talking mark is taken from the talk button whose name label matches the remote
            // player.
            var mark = UnityEngine.Object.FindObjectsOfType<PlayerTalkButton>().Single(b => b.PlayerName.text == "Bob").IsTalkingImage.gameObject;
            // An event with code 0 and content [100, true], raised as the remote player, shows the
            // mark; false hides it again; the short waits let each event be delivered.
            PhotonNetwork.RaiseEventAs(bob, 0, new object[] { 100, true });
            Do("wait 0.1");
            Assert.True(mark.activeSelf);
            PhotonNetwork.RaiseEventAs(bob, 0, new object[] { 100, false });
            Do("wait 0.1");
            Assert.False(mark.activeSelf);
        }

        [Fact]
        public void Map_AJumpOverFifteenKilometresBlocksTapsForFiveMinutes()
        {
            OnMap();
            // The first small move does not block. The second jumps 0.16 degrees of latitude,
            // about 17.8 km, and sets the block.
            Do("gps 26.79 75.82");
            Assert.False(Config.IsBlocked());
            var screen = Do("gps 26.95 75.82", "wait 1");
            Assert.True(Config.IsBlocked());
            Assert.True(UnityEngine.Object.FindObjectOfType<PokemonDemo>().BlockPanel.activeSelf);

            var player = GameObject.Find("Player");
            // While blocked, a tap on the nearest reachable coin leaves the map scene open.
            var coin = GameObject.FindGameObjectsWithTag("Coin").Where(InFront).OrderBy(c => Metres(player, c)).First();
            Assert.Contains("[scenes: DemoMapScene]", Tap(coin));

            // Setting key_blocked to 300 seconds before now, in Unix seconds, makes the five
            // minutes already over, so the next update hides the block panel.
            PlayerPrefs.SetInt("key_blocked", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 300);
            Do("wait 1");
            Assert.False(UnityEngine.Object.FindObjectOfType<PokemonDemo>().BlockPanel.activeSelf);
        }

        [Fact]
        public void Map_ScoreCompassPinchAndTurn()
        {
            NewDevice();
            LogIn();
            // The score is raised on the server before the map opens, and loading the map
            // refreshes the saved login with it.
            Post("updateUserScore", ("user_id", Config.GetLoginData().response.data.id.ToString()), ("total_satosi", "250"));
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            Do("wait 3");
            Assert.Equal(250, Config.GetLoginData().response.data.satoshi);

            var demo = UnityEngine.Object.FindObjectOfType<PokemonDemo>();
            // A sideways flick along the bottom turns the player, and the compass turns the other
            // way by (360 - turned) % 360, to one decimal; a turn of 30 gives 330.
            Do("flick 300 1850 800 1850", "wait 0.1");
            float turned = demo.player.transform.localEulerAngles.y;
            Assert.NotEqual(0f, turned);
            Assert.Equal((360 - turned) % 360, demo.Compass.transform.localEulerAngles.z, 1);

            // Pinches with fingers moving from 200 to 600 apart narrow the view: one gives 80, and
            // five more stop at 60. Ten pinches the other way stop at 120.
            Do("pinch 540 1850 200 600");
            Assert.Equal(80f, demo.mapCamera.fieldOfView);
            for (int i = 0; i < 5; i++) Do("pinch 540 1850 200 600");
            Assert.Equal(60f, demo.mapCamera.fieldOfView);
            for (int i = 0; i < 10; i++) Do("pinch 540 1850 600 200");
            Assert.Equal(120f, demo.mapCamera.fieldOfView);
        }

        [Fact]
        public void Map_TapsOpenTheARScenesOnlyWithinFiftyMetres()
        {
            OnMap();
            var player = GameObject.Find("Player");
            // Reachable coins sorted by distance: the farthest is over 50 metres away, so tapping
            // it keeps the map.
            var coins = GameObject.FindGameObjectsWithTag("Coin").Where(InFront).OrderBy(c => Metres(player, c)).ToArray();
            Assert.True(Metres(player, coins.Last()) > 50);
            Assert.Contains("[scenes: DemoMapScene]", Tap(coins.Last()));

            var near = coins.First();
            Assert.True(Metres(player, near) <= 50);
            int coinId = near.GetComponent<BitcoinController>().GetCoinId();
            // A coin within 50 metres opens the AR scene, saves its id as the selected coin and
            // disconnects Photon.
            Assert.Contains("[scenes: ARScene]", Tap(near));
            Assert.Equal(coinId, Config.GetSelectedCoin());
            Assert.False(PhotonNetwork.connected);

            // The map is opened again for the box, since the coin tap left it.
            Open("DemoMapScene");
            Do("wait 3");
            player = GameObject.Find("Player");
            var box = GameObject.FindGameObjectsWithTag("Box").Where(InFront).OrderBy(b => Metres(player, b)).First();
            int boxId = box.GetComponent<MysteryBoxController>().boxId;
            Assert.Contains("[scenes: BoxARScene]", Tap(box));
            Assert.Equal(boxId, Config.getSelectedBox());
        }

        [Fact]
        public void Map_TapOnAnotherPlayerOpensTheAttackSceneButNotOnOnesOwn()
        {
            OnMap();
            var own = GameObject.FindGameObjectsWithTag("Character")[0];
            // Tapping the player's own character opens nothing.
            Assert.Contains("[scenes: DemoMapScene]", Tap(own));

            var bob = PhotonNetwork.AddRemotePlayer("Bob", new Hashtable { { "User", "{\"response\":{\"data\":{\"id\":5,\"first_name\":\"Bob\"}}}" }, { "CharNO", 3 } });
            var other = PhotonNetwork.InstantiateAs(bob, "Character3", Vector3.zero, Quaternion.identity);
            Do("wait 0.1");
            // The remote character is moved by copying the own view's last written update, setting
            // index 0 to a new latitude and index 2 to the remote player's ID, and delivering it
            // to the remote view.
            var update = own.GetComponent<PhotonView>().LastWritten.ToArray();
            update[0] = 26.7866;
            update[2] = bob.ID;
            other.GetComponent<PhotonView>().ReceiveUpdate(update);
            // Coins and boxes fall at random: one that stands in front of Bob is put away, so the tap reaches him.
            while (!InFront(other)) { Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(other.transform.position)), out var hit); hit.transform.gameObject.SetActive(false); }
            // The tap opens the user AR scene and saves the other player's id 5 and character 3 in
            // PlayerPrefs.
            Assert.Contains("[scenes: UserARScene]", Tap(other));
            Assert.Equal(5, PlayerPrefs.GetInt("SelectedID"));
            Assert.Equal(3, PlayerPrefs.GetInt("SelectedChar"));
        }

        [Fact]
        public void Map_BackDisconnectsAndTheMenuOpensOnTop()
        {
            OnMap();
            // The menu loads on top of the map, so both scenes stay open.
            Assert.Contains("[scenes: DemoMapScene, GameMenuScene]", Do("click GameMenuButton"));
            Open("DemoMapScene");
            Do("wait 3");
            // Back leaves for character selection and disconnects from Photon.
            Assert.Contains("[scenes: CharacterSelection]", Do("click BackButton"));
            Assert.False(PhotonNetwork.connected);
        }
    }
}
