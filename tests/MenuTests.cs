/*
 * Tests of the game menu and the screens it opens. Menu loads the map and then the menu scene
 * additively, so each screen a button opens must show as a third scene on top. The helpers build
 * server state directly with Post: other players, rooms and scores. Where the client keeps its own
 * copy, they mirror that state into Config as the group screen does. Rooms made by the top-ten
 * tests are left again at the end, so the server deletes them.
 */
using System;
using System.Linq;
using AssemblyCSharp;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void Menu_EachButtonOpensItsSceneOnTop_RedeemOpensThePage_BackClosesTheMenu()
        {
            NewDevice();
            var email = LogIn();
            Menu();
            // Each pair is a menu button and the scene it opens above the map and the menu.
            foreach (var (button, scene) in new[]
            {
                ("ProfileButton", "Profile"), ("ScoreDetails", "ScoreScene"), ("Settings", "SettingsScene"), ("TopTenUsers", "TopTenUsers"),
                ("Notifications", "Notifications"), ("Store", "2.UseWithCode"), ("BuyCoins", "BuyCoins"), ("Aboutus", "AboutusScene"),
                ("Help", "HelpScene"), ("PrivacyPolicy", "PrivacyPolicyScene"), ("CustomCharacter", "CharacterSelection"),
            })
            {
                Assert.Contains("[scenes: DemoMapScene, GameMenuScene, " + scene, Do("click " + button));
                // The opened scene is unloaded and the engine run until idle, so the next click
                // starts from the map and the menu alone.
                SceneManager.UnloadSceneAsync(scene);
                Engine.RunUntilIdle();
            }
            Do("click RedeemPoints");
            // Redeem opens a URL, the redeem base URL followed by the player's email, and loads no
            // scene.
            Assert.Equal(RestURL.BASE_URL_REDEEM + email, Application.OpenedURLs.Last());
            // Back unloads the menu and leaves the map.
            Assert.Contains("[scenes: DemoMapScene]", Do("click BackButton"));
        }

        [Fact]
        public void Screens_BackAndEscapeUnloadOnlyThatScreen()
        {
            NewDevice();
            LogIn();
            Menu();
            foreach (var (scene, back) in new[]
            {
                ("Profile", "BackButton"), ("ScoreScene", "BackButton"), ("RedeemScene", "BackButton"),
                ("SettingsScene", "BackButton"), ("AboutusScene", "BackButton"), ("TopTenUsers", "ButtonBack"),
            })
                foreach (var close in new[] { "click " + back, "key escape" })
                {
                    // Every screen is loaded above the menu twice, closed once by its back button
                    // and once by escape; each time only that screen goes.
                    Engine.LoadNow(scene, LoadSceneMode.Additive);
                    Engine.RunUntilIdle();
                    Assert.Contains("[scenes: DemoMapScene, GameMenuScene]", Do(close));
                }
        }

        [Fact]
        public void Profile_ShowsTheDetails_LogoutTellsTheServerAndClearsTheSavedState()
        {
            NewDevice();
            // Earn logs in again after the score change, so the profile reads 250 from the saved
            // login.
            var email = Earn(LogIn(), 250);
            Menu();
            var screen = Do("click ProfileButton");
            Assert.Contains("TextName: Ann Lee", screen);
            Assert.Contains("TextEmail: " + email, screen);
            // The password shows masked, with nine stars.
            Assert.Contains("TextPassword: *********", screen);
            Assert.Contains("TextTotalCarring: 250", screen);

            // Logout returns to the register scene and clears both the saved login and the
            // logged-in flag.
            Assert.Contains("[scenes: RegisterScene]", Do("click ButtonLogout"));
            Assert.False(PlayerPrefs.HasKey("key_login"));
            Assert.False(Config.GetLoggedIn());
        }

        [Fact]
        public void Profile_EditName_ChecksEachNameThenSavesIt()
        {
            NewDevice();
            LogIn();
            Menu();
            Do("click ProfileButton");
            // The name dialog opens filled with the saved first and last names.
            var screen = Do("click ButtonShowUpdatePasswordDialog");
            Assert.Contains("[InputFirstName: Ann]", screen);
            Assert.Contains("[InputLastName: Lee]", screen);
            // Each row breaks one rule. Names have a limit of 10 characters, so 11-character names
            // fail. 123 and 4-2 are refused with the alphanumeric message.
            foreach (var (first, last, message) in new[]
            {
                ("", "Lee", "First Name is empty"), ("Ann", "", "Last Name is empty"),
                ("Annabellea1", "Lee", "First Name should not be greater than 10 characters"),
                ("Ann", "Leeleeleele", "LastName should not be greater than 10 characters"),
                ("123", "Lee", "First Name should be alphanumeric"), ("Ann", "4-2", "Last name should be alphanumeric"),
            })
            {
                Do("type InputFirstName " + first, "type InputLastName " + last);
                Assert.Contains("TextMessage: " + message, Do("click ButtonUpdateName"));
            }

            Do("type InputFirstName Bea", "type InputLastName Ray");
            screen = Do("click ButtonUpdateName");
            // Success closes the dialog, shows the new name and saves it in the login.
            Assert.Contains("TextMessage: Profile updated successfully.", screen);
            Assert.Contains("TextName: Bea Ray", screen);
            Assert.DoesNotContain("[InputFirstName", screen);
            Assert.Equal("Ray", Config.GetLoginData().response.data.last_name);

            // The server refuses the change (it no longer knows the saved player): no success is shown.
            var login = Config.GetLoginData();
            // The server has no player with this id, so the update fails and the name on screen
            // stays as it was.
            login.response.data.id = 999999;
            Config.SaveLoginData(login);
            Do("click ButtonOk", "click ButtonShowUpdatePasswordDialog", "type InputFirstName Cy");
            screen = Do("click ButtonUpdateName");
            Assert.Contains("TextMessage: An Error occurred during update profile, please try again later", screen);
            Assert.Contains("TextName: Bea Ray", screen);
        }

        [Fact]
        public void Profile_ChangePassword_ChecksThenSavesIt()
        {
            NewDevice();
            LogIn();
            Menu();
            Do("click ProfileButton", "click ButtonShowUpdatePassword");
            // The rows are checked in order: empty password, empty confirm, mismatch, then length.
            foreach (var (password, confirm, message) in new[]
            {
                ("", "", "Password field is empty"), ("secret456", "", "Confirm password field is empty"),
                ("secret456", "secret457", "Password don't match"), ("short", "short", "Password should be greater than or equal to 8 characters"),
            })
            {
                Do("type InputPassword " + password, "type InputConfirmPassword " + confirm);
                Assert.Contains("TextMessage: " + message, Do("click ButtonUpdatePassword"));
            }

            Do("type InputPassword secret456", "type InputConfirmPassword secret456");
            var screen = Do("click ButtonUpdatePassword");
            Assert.Contains("TextMessage: Password updated successfully", screen);
            Assert.DoesNotContain("[InputPassword", screen);
            // The saved login takes the new password.
            Assert.Equal("secret456", Config.GetLoginData().response.data.password);
        }

        [Fact]
        public void Score_ShowsTheSatoshi_ListsMyBoxesFromTheServer_RedeemShowsItsAnswer()
        {
            NewDevice();
            Earn(LogIn(), 250);
            Menu();
            Assert.Contains("TextScore: 250", Do("click ScoreDetails"));
            Assert.Contains("TextMessage: You have not captured any mystery box yet", Do("click MysteryBoxButton"));

            // A box captured on the map (as the box scene reports it), then the tab opened again.
            var box = (int)Data(Post("getAllMistryBox", ("user_id", Me()), ("latitude", "26.7864"), ("longitude", "75.8205")))[0]["id"];
            Post("useMistryBox", ("user_id", Me()), ("mistrybox_id", box.ToString()));
            // Opening the tab again loads the list from the server once more.
            var screen = Do("click ButtonOk", "click ScoreButton", "click MysteryBoxButton");
            Assert.Contains("Name: Mystery box " + box, screen);
            Assert.Contains("(MysteryBoxButton) ActiveSprite", screen);
            // A redeem request is sent once; the second click gets the already-sent message.
            Assert.Contains("TextMessage: Redeem request sent successfully", Do("click RedeemButton"));
            Assert.Contains("TextMessage: Redeem request already sent", Do("click RedeemButton"));
        }

        [Fact]
        public void Redeem_ShowsTheCodeFromTheServerOrItsMessage()
        {
            NewDevice();
            LogIn();
            // The code is read from the server first, and the scene must show the same one.
            var code = (int)JObject.Parse(Post("redeemCode", ("user_id", Me())))["response"]["redeem_code"];
            Assert.Contains("TextRedeemCode: " + code, Open("RedeemScene"));

            // A player the server no longer knows.
            var login = Config.GetLoginData();
            // int.MaxValue as the id names no player on the server.
            login.response.data.id = int.MaxValue;
            Config.SaveLoginData(login);
            Assert.Contains("TextMessage: User not found", Open("RedeemScene"));
        }

        [Fact]
        public void Settings_SoundAndMusicSwitch_AndStaySwitchedOnTheNextStart()
        {
            NewDevice();
            LogIn();
            // Start restarts the app, so the second half shows what was saved before the restart.
            Start();
            Menu();
            var screen = Do("click Settings");
            Assert.Contains("(SoundButton) OnSprite", screen);
            Assert.Contains("(BackgroundMusicButton) OnSprite", screen);
            screen = Do("click SoundButton", "click BackgroundMusicButton");
            Assert.Contains("(SoundButton) OffSprite", screen);
            Assert.Contains("(BackgroundMusicButton) OffSprite", screen);

            Start();
            Menu();
            screen = Do("click Settings");
            Assert.Contains("(SoundButton) OffSprite", screen);
            Assert.Contains("(BackgroundMusicButton) OffSprite", screen);
            Assert.Contains("(BackgroundMusicButton) OnSprite", Do("click BackgroundMusicButton"));
        }

        [Fact]
        public void AboutUs_ShowsTheServersText()
        {
            NewDevice();
            LogIn();
            Menu();
            Assert.Contains("TextAbousUs: Catch satoshi coins and mystery boxes on the map around you", Do("click Aboutus"));
        }

        [Fact]
        public void TopTen_ShowsRowsByRoom_FollowNeedsTheSameGroup()
        {
            NewDevice();
            LogIn();
            // Two other players, and a room owned by bob with a unique title, so repeated runs
            // never share a room.
            string cal = Player("Cal"), bob = Player("Bob");
            var reds = "Reds " + Guid.NewGuid();
            var redsId = Room(bob, reds);
            // Each gets a score above everyone else's; bob goes last, so bob heads the list above
            // cal.
            OnTop(cal);
            OnTop(bob);
            Menu();
            var screen = Do("click TopTenUsers");
            var bobsRow = "TextName: Bob Lee\n  TextScore: " + Satoshi(bob) + "\n  (FollowUnFollowImage) followSprite\n";
            // bob's row carries the follow sprite, and cal's row comes straight after it, followed
            // by a further row.
            Assert.Contains(bobsRow + "  TextName: Cal Lee\n  TextScore: " + Satoshi(cal) + "\n  TextName:", screen);

            // Following needs the same group: with no group the message asks to join bob's room,
            // and with a room of its own the message says the groups differ.
            Assert.Contains("TextMessage: To follow Bob .Please join " + reds + " group and try again.", Do("click FollowUnFollowImage"));
            var blues = Room(Me(), "Blues " + Guid.NewGuid());
            Assert.Contains("TextMessage: You don't have joined the same group as Bob .So please join " + reds + " group and try again.", Do("click FollowUnFollowImage"));
            // Each room has one member, so leaving deletes it.
            Leave(bob, redsId);
            Leave(Me(), blues);
        }

        [Fact]
        public void TopTen_FollowInTheSameGroup_UnfollowAfterLeavingIt_EachReloadsTheList()
        {
            NewDevice();
            LogIn();
            string bob = Player("Bob"), reds = Room(bob, "Reds " + Guid.NewGuid());
            OnTop(bob);
            // The player joins bob's room on the server and the saved group is updated to match,
            // so following is allowed.
            Post("joinRooms", ("user_id", Me()), ("room_id", reds));
            SaveMyGroup();
            Menu();
            Do("click TopTenUsers");
            // A follow reloads the list, which now shows unfollow.
            Assert.Contains("(FollowUnFollowImage) unfollowSprite", Do("click FollowUnFollowImage"));

            // Left on the group screen, which forgets the saved group.
            Leave(Me(), reds);
            Config.ResetMyGroup();
            // With the group left and forgotten, the click unfollows and the list shows follow
            // again.
            Assert.Contains("(FollowUnFollowImage) followSprite", Do("click FollowUnFollowImage"));
            Leave(bob, reds);
        }

        /// <summary>The map with the game menu loaded on top of it.</summary>
        static void Menu()
        {
            // The map opens first, and the menu scene is then loaded additively above it.
            Open(Scenes.MAP_SCENE);
            Engine.LoadNow(Scenes.GAME_MENU_SCENE, LoadSceneMode.Additive);
            Engine.RunUntilIdle();
        }

        /// <summary>
        /// The id as a string, as Post takes it.
        /// </summary>
        static string Me() => Config.GetLoginData().response.data.id.ToString();

        /// <summary>
        /// The response.data part of a server answer.
        /// </summary>
        static JToken Data(string answer) => JObject.Parse(answer)["response"]["data"];

        /// <summary>The player earns satoshi on the server and logs in again, so the saved login carries them.</summary>
        static string Earn(string email, int satoshi)
        {
            // Logging in again refreshes the saved login with the score now on the server.
            Post("updateUserScore", ("user_id", Me()), ("total_satosi", satoshi.ToString()));
            Open("LoginScene");
            Do("type InputUserEmail " + email, "type InputUserPassword secret123", "click ButtonLogin");
            return email;
        }

        /// <summary>Another player, signed up on the server; answers the id.</summary>
        static string Player(string firstName)
        {
            var email = Email();
            // The id is read as a string from response.data.id of the signup answer.
            return (string)Data(Post("signup", ("email", email), ("username", email), ("password", "secret123"), ("confirm_password", "secret123"),
                ("first_name", firstName), ("last_name", "Lee"), ("user_type", "self")))["id"];
        }

        /// <summary>
        /// Reads a user's satoshi from the top-scorer answer; First throws if that user is not
        /// listed.
        /// </summary>
        static int Satoshi(string user) => JsonReader.Deserialize<TopTenModelResponse.TopTenModel>(Post("getTopScorer", ("user_id", user)))
            .response.data.Users.First(u => u.id.ToString() == user).satoshi;

        /// <summary>Gives the player more satoshi than anyone has, so they head the top ten.</summary>
        static void OnTop(string user)
        {
            var top = JsonReader.Deserialize<TopTenModelResponse.TopTenModel>(Post("getTopScorer", ("user_id", user)));
            // The top listed score plus 10, so a top of 240 gives 250.
            Post("updateUserScore", ("user_id", user), ("total_satosi", (top.response.data.Users.Max(u => u.satoshi) + 10).ToString()));
        }

        /// <summary>The user creates a room; when it is the player, the room is saved as the group screen saves it.</summary>
        static string Room(string user, string title)
        {
            var id = (string)Data(Post("createRooms", ("user_id", user), ("room_title", title)))["id"];
            // Only the player's own rooms are mirrored into Config, as the group screen would save
            // them.
            if (user == Me()) SaveMyGroup();
            return id;
        }

        /// <summary>Leaves the room; the last to leave deletes it, so other tests' room lists do not show it.</summary>
        static void Leave(string user, string room) => Post("unJoinFromRoom", ("user_id", user), ("room_id", room));

        /// <summary>Saves the player's room as GroupManager.GetMyGroup does.</summary>
        static void SaveMyGroup() => Config.SaveMyGroup(JsonReader.Deserialize<MyRoomResponse.MyRoomModel>(Post("getMyRoom", ("user_id", Me()))));
    }
}
