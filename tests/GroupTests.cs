/*
 * End-to-end tests of the group feature on the map. Each test starts a fresh device, logs in, sets
 * a GPS fix and opens the map scene. It then drives the UI through Do and checks both the screen
 * text Do answers and the state kept in Config and PhotonNetwork. The static helpers go straight
 * to the server through Post to create other players, rooms and chat lines for the UI to show, and
 * they read the chat history back to confirm what the UI stored. Order matters inside each test,
 * because every step relies on the room, group and Photon state the step before it left.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class GroupTests
    {
        /// <summary>Another player, signed up on the server; answers the id.</summary>
        static int Player(string firstName)
        {
            // The generated email also serves as the username, so every call signs up a distinct
            // player; the id is taken from response.data.id of the signup answer.
            var email = Email();
            return (int)JObject.Parse(Post("signup", ("email", email), ("username", email), ("password", "pw"), ("confirm_password", "pw"),
                ("first_name", firstName), ("last_name", "Lee"), ("user_type", "self")))["response"]["data"]["id"];
        }

        /// <summary>
        /// Creates a room owned by the given player through createRooms and answers its id, read
        /// from the same response.data.id path as Player.
        /// </summary>
        static int Room(int owner, string title)
            => (int)JObject.Parse(Post("createRooms", ("user_id", owner.ToString()), ("room_title", title)))["response"]["data"]["id"];

        /// <summary>The texts of the room's chat history on the server, newest first.</summary>
        static string[] Said(int user, int room)
            => JObject.Parse(Post("getMyChat", ("user_id", user.ToString()), ("room_id", room.ToString())))["response"]["data"]
                .Select(line => (string)JObject.Parse((string)line["message"])["TextMessage"]).ToArray();

        /// <summary>
        /// The logged-in player's id, as saved in Config by the login step.
        /// </summary>
        static int Me() => Config.GetLoginData().response.data.id;

        /// <summary>
        /// The single GroupManager in the loaded scenes; the tests reach its chat panel and input
        /// field directly where a screen dump is not enough.
        /// </summary>
        static GroupManager Panel() => Object.FindObjectOfType<GroupManager>();

        [Fact]
        public void Groups_ListSearchDetailsJoinChatAndLeave()
        {
            NewDevice();
            LogIn();
            // bob owns one room and a second player owns another, so the list has exactly two
            // rooms to order and filter.
            int bob = Player("Bob"), hikers = Room(bob, "Hikers");
            Room(Player("Cal"), "Runners");
            // The message is itself a JSON string with SenderName, TextMessage, TimeStamp and Id,
            // the shape Said parses back; it is stored before the map opens so the chat panel
            // loads it as history.
            Post("saveChatHistory", ("user_id", bob.ToString()), ("room_id", hikers.ToString()),
                ("message", "{\"SenderName\":\"Bob\",\"TextMessage\":\"hi from Bob\",\"TimeStamp\":\"1\",\"Id\":" + bob + "}"));
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");

            var screen = Do("wait 3");
            // Rooms are listed with a 1-based IndexNumber in creation order, each with its own
            // details and join buttons.
            Assert.Contains("IndexNumber: 1\n  GroupName: Hikers\n  (DetailsButton)\n  (JoinButton)\n  IndexNumber: 2\n  GroupName: Runners", screen);
            // The search ignores case: RUN finds Runners, and the result is numbered again from 1.
            screen = Do("type searchField RUN", "click seachSubmit");
            Assert.Contains("IndexNumber: 1\n  GroupName: Runners", screen);
            Assert.DoesNotContain("Hikers", screen);

            Do("type searchField hik", "click seachSubmit");
            // The details view lists the room's members from index 1; before the join the owner is
            // the only member.
            Assert.Contains("GroupName: Hikers\n  Index: 1\n  Name: Bob", Do("click DetailsButton"));
            Do("click DetailsCloseButton");
            // Joining asks for confirmation first; only ConfirmButton saves the group in Config
            // and moves Photon into the room named by the room id.
            Assert.Contains("ConfirmJoinText", Do("click JoinButton"));
            Do("click ConfirmButton");
            Assert.Equal("Hikers", Config.GetMyGroup().response.data.room_title);
            Assert.Equal(hikers.ToString(), PhotonNetwork.room.Name);
            // A second join while already in a group is refused with a message and does not switch
            // rooms.
            Assert.Contains("GroupTextMessage: Please unjoin current room before joining.", Do("click JoinButton"));

            // GroupButtonOk closes that message before the my-group tab opens; the member count
            // now includes the logged-in player, giving 2.
            screen = Do("click GroupButtonOk", "click MyTabButton");
            Assert.Contains("MyGroupName: Hikers\n  GroupMemberCount: 2", screen);
            // Typing into InputMessage sends it: the panel shows the stored history first and the
            // new line after it, while the server history comes back newest first.
            screen = Do("type InputMessage hello Bob");
            Assert.Contains("SenderName: Bob\n  Message: hi from Bob\n  SenderName: Ann\n  Message: hello Bob", screen);
            Assert.Equal(new[] { "hello Bob", "hi from Bob" }, Said(bob, hikers));
            var lines = Panel().ChatMessagesContentPanel.GetComponentsInChildren<ItemChatMessage>();
            // The other member's line sits on the left and the player's own on the right, in the
            // panel's child order.
            Assert.Equal(new[] { TextAnchor.MiddleLeft, TextAnchor.MiddleRight }, lines.Select(l => l.Message.alignment));

            // Only the owner gets a kick button, so a joined member's overflow menu has none.
            Assert.DoesNotContain("(KickUserButton)", Do("click OverFlowMenuButton"));
            // The left room's message gives way to the my-group tab's refresh once Photon is in the player's own room.
            Assert.Contains("(GroupCreateButton)", Do("click LeaveGroupButton"));
            // Leaving clears the saved group and puts Photon back in the player's own room, named
            // by the id followed by public_room.
            Assert.Null(Config.GetMyGroup());
            Assert.Equal(Me() + "public_room", PhotonNetwork.room.Name);
        }

        [Fact]
        public void Groups_OwnerCreatesTalksFollowsAndKicks_PanelSlides()
        {
            NewDevice();
            LogIn();
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            // The group is created through the my-group tab; Config then holds the new room id,
            // and Photon is already in that room.
            Do("wait 3", "click MyTabButton", "click GroupButtonOk", "click GroupCreateButton", "type InputName Walkers", "click OkButton");
            int walkers = Config.GetMyGroup().response.data.room_id;
            Assert.Equal(walkers.ToString(), PhotonNetwork.room.Name);

            var panel = Panel();
            panel.InputMessage.text = "hi";
            // With text waiting in the input and Photon disconnected, sending shows a connecting
            // message instead of the chat line.
            PhotonNetwork.Disconnect();
            Assert.Contains("GroupTextMessage: Connecting to server", Do("click SendMessageButton"));
            // After the wait the client is back in the same room, so the same text is sent and
            // lands in both the panel and the server history.
            Do("wait 2", "click GroupButtonOk");
            Assert.Equal(walkers.ToString(), PhotonNetwork.room.Name);
            var screen = Do("click SendMessageButton");
            Assert.Contains("SenderName: Ann\n  Message: hi", screen);
            Assert.Equal(new[] { "hi" }, Said(Me(), walkers));

            // The recorder on the first Character-tagged object is the one whose Transmit flag the
            // talk button switches.
            var recorder = GameObject.FindGameObjectsWithTag("Character")[0].GetComponent<PhotonVoiceRecorder>();
            // The first click marks the player as speaker in the room's speaker_id property and
            // turns Transmit on.
            screen = Do("click SendAudioButton");
            Assert.Contains("SpeakingPersonName: Ann", screen);
            Assert.Contains("(SendAudioButton) SendingMyAudioMessageSprite", screen);
            Assert.Equal(PhotonNetwork.player.ID, PhotonNetwork.room.CustomProperties["speaker_id"]);
            Assert.True(recorder.Transmit);
            // The second click resets speaker_id to -1, turns Transmit off and removes the
            // speaker's name.
            screen = Do("click SendAudioButton");
            Assert.Contains("(SendAudioButton) SendMyAudioMessageSprite", screen);
            Assert.DoesNotContain("SpeakingPersonName", screen);
            Assert.Equal(-1, PhotonNetwork.room.CustomProperties["speaker_id"]);
            Assert.False(recorder.Transmit);

            var animator = panel.GetComponent<Animator>();
            // The out and in toggle buttons swap places on screen and set the panel animator to
            // Slide and then ReverseSlide.
            Assert.Contains("(ToggleButtonInPanel)", Do("click ToggleButtonOutPanel"));
            Assert.Equal("Slide", animator.state);
            Assert.Contains("(ToggleButtonOutPanel)", Do("click ToggleButtonInPanel"));
            Assert.Equal("ReverseSlide", animator.state);

            int bob = Player("Bob");
            // The second member joins straight on the server, so the details view only shows him
            // if it fetches the members again when opened.
            Post("joinRooms", ("user_id", bob.ToString()), ("room_id", walkers.ToString()));
            Do("click MyTabButton", "click OverFlowMenuButton");
            screen = Do("click GroupDetailsButton");
            // The details list shows other members with their score and follow state, and leaves
            // out the player itself.
            Assert.Contains("Name: Bob\n  Score: (0)\n  (FollowButton) FollowUserSprite", screen);
            Assert.DoesNotContain("  Name: Ann", screen);
            // Following flips the sprite, which shows once the details are opened again.
            Do("click FollowButton", "click OverFlowMenuButton");
            Assert.Contains("(FollowButton) UnFollowUserSprite", Do("click GroupDetailsButton"));

            Do("click DetailsCloseButton", "click OverFlowMenuButton");
            // The first kick click opens the kick list and the second kicks the only other member,
            // so both the panel and the server room are left with a single user.
            Assert.Contains("Name: Bob\n  Score: (0)\n  (KickUserButton)", Do("click KickUserButton"));
            Assert.Contains("GroupMemberCount: 1", Do("click KickUserButton"));
            Assert.Single(JObject.Parse(Post("getMyRoom", ("user_id", Me().ToString())))["response"]["data"]["Room_users"]);
        }

        [Fact]
        public void Groups_OnTheMapLoadedAgainTalkAndChatStillWork()
        {
            NewDevice();
            LogIn();
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            Do("wait 3", "click MyTabButton", "click GroupButtonOk", "click GroupCreateButton", "type InputName Ramblers", "click OkButton");
            Open("DemoMapScene");
            var screen = Do("wait 3", "click MyTabButton", "click SendAudioButton");
            Assert.Contains("(SendAudioButton) SendingMyAudioMessageSprite", screen);
            Assert.Contains("SpeakingPersonName: Ann", screen);
            screen = Do("click SendAudioButton", "type InputMessage Hello two");
            // After the scene is loaded a second time, the regex count checks that the typed line
            // appears exactly once.
            Assert.Single(Regex.Matches(screen, "Message: Hello two"));
        }
    }
}
