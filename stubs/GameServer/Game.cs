// Stand-in for the game's server: the state it holds (in memory, and in a state file when one is set)
// and the answer to each endpoint of src/RestURL.cs, computed from the posted fields, in the JSON
// shapes of the response models in src/.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    /// <summary>One request: its form and query fields, its Authorization header and the base URL it was sent to.</summary>
    public sealed class Call
    {
        readonly Dictionary<string, string> fields;

        public Call(Dictionary<string, string> fields, string authorization, string baseUrl)
        {
            this.fields = fields;
            Authorization = authorization ?? "";
            BaseUrl = baseUrl;
        }

        public string Authorization { get; }
        public string BaseUrl { get; }

        /// <summary>The field's value, or "" when it was not sent.</summary>
        public string this[string key] => fields.TryGetValue(key, out var value) ? value : "";

        /// <summary>The field as a number, or -1 when it is missing or not a whole number.</summary>
        public int Int(string key) => int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : -1;
    }

    /// <summary>The server's state and answers. Every answer is {"response":{"status":1|0,"message":...,...}}.</summary>
    public sealed class Game
    {
        sealed class User
        {
            public int Id, Point, Satoshi, RoomId, RedeemCode;
            public string Email = "", Phone = "", Password, SocialId, FirstName = "", LastName = "", UserType = "self", DeviceType = "", DeviceToken = "", DeviceId = "";
            public readonly HashSet<int> Follows = new();
        }

        sealed class Room
        {
            public int Id, OwnerId;
            public string Title, Created;
            public readonly List<int> Members = new();
        }

        /// <summary>A coin or a mystery box placed for one user; Used once it is caught.</summary>
        sealed class Spot
        {
            public int Id, UserId, Value;
            public double Lat, Lon;
            public bool Used, Redeemed;
            public string RedeemCode = "", Created, Modified;
        }

        sealed record Line(int RoomId, int UserId, string Message, string Created);

        /// <summary>What the state file holds.</summary>
        sealed record State(Dictionary<int, User> Users, Dictionary<int, Room> Rooms, Dictionary<int, Spot> Coins, Dictionary<int, Spot> Boxes, List<Line> Chat, int LastId);

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Keeps the property names as written (the scripts' models use snake_case and "Room_users")
        /// and leaves text such as "+" and quotes in chat messages unescaped beyond what JSON needs.</summary>
        static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>The state file's form: the classes' fields as they are, filling their read-only lists.</summary>
        static readonly JsonSerializerOptions FileJson = new() { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };

        /// <summary>The CMS pages the scripts ask for: 1 terms of use (TermsOfUseController), 7 about us (AboususController).</summary>
        static readonly Dictionary<int, (string Title, string Text)> Pages = new()
        {
            [1] = ("Terms of use", "By playing you agree to play fairly, to watch your surroundings while you walk, "
                + "and not to enter private or unsafe places to catch coins or boxes. Your name and score are shown to other players."),
            [7] = ("About us", "Catch satoshi coins and mystery boxes on the map around you, "
                + "join a group, talk with its members and climb the top ten."),
        };

        /// <summary>The store plans (BuyCoinsController); their images are under /images/plans/.</summary>
        static readonly (int Id, string Key, string Name, int Points, float Price)[] Plans =
        {
            (1, "satoshi_100", "100 Satoshi", 100, 0.99f),
            (2, "satoshi_500", "500 Satoshi", 500, 3.99f),
            (3, "satoshi_1200", "1200 Satoshi", 1200, 7.99f),
        };

        readonly Dictionary<string, Func<Call, object>> handlers;
        readonly Dictionary<int, User> users = new();
        readonly Dictionary<int, Room> rooms = new();
        readonly Dictionary<int, Spot> coins = new(), boxes = new();
        readonly List<Line> chat = new();
        readonly Random random = new(1);
        readonly string started = Now();
        readonly string stateFile;
        string saved;
        int lastId;

        /// <summary>A server that keeps its state in <paramref name="stateFile"/> (read now, written after each change), or in memory only when it is null.</summary>
        public Game(string stateFile = null)
        {
            this.stateFile = stateFile;
            if (File.Exists(stateFile))
            {
                var state = JsonSerializer.Deserialize<State>(saved = File.ReadAllText(stateFile), FileJson);
                (users, rooms, coins, boxes, chat, lastId) = (state.Users, state.Rooms, state.Coins, state.Boxes, state.Chat, state.LastId);
            }
            handlers = new()
            {
                ["signup"] = SignUp,
                ["login"] = Login,
                ["edituser"] = For("id", EditUser),
                ["changePassword"] = For("id", ChangePassword),
                ["forgotPassword"] = ForgotPassword,
                ["logout"] = For("user_id", Logout),
                ["updateToken"] = For("user_id", UpdateToken),
                ["cmsPages"] = CmsPages,
                ["getMyTotalCoins"] = For("user_id", MyTotalCoins),
                ["generateRandomPoints"] = For("user_id", GenerateCoins),
                ["useCoin"] = For("user_id", UseCoin),
                ["getAllMistryBox"] = For("user_id", AllBoxes),
                ["useMistryBox"] = For("user_id", UseBox),
                ["getAllMyMistryBox"] = For("user_id", MyBoxes),
                ["mistryBoxRedeemRequest"] = For("user_id", RedeemBox),
                ["redeemCode"] = For("user_id", RedeemCode),
                ["getAllPlans"] = For("user_id", AllPlans),
                ["updateUserScore"] = For("user_id", UpdateScore),
                ["userAttack"] = For("user_id", Attack),
                ["getTopScorer"] = TopScorer,
                ["userFollowUnfollow"] = For("user_id", FollowUnfollow),
                ["getExistingRooms"] = ExistingRooms,
                ["createRooms"] = For("user_id", CreateRoom),
                ["joinRooms"] = For("user_id", JoinRoom),
                ["unJoinFromRoom"] = For("user_id", LeaveRoom),
                ["getMyRoom"] = For("user_id", MyRoom),
                ["ownerDeleteUserFromRoom"] = For("owner_id", Kick),
                ["getMyChat"] = For("user_id", MyChat),
                ["saveChatHistory"] = For("user_id", SaveChat),
            };
        }

        /// <summary>A handler for the user whose id is in the field <paramref name="key"/>; "User not found" when there is none.</summary>
        Func<Call, object> For(string key, Func<Call, User, object> handler) =>
            c => Find(c, key) is User user ? handler(c, user) : NoUser();

        public bool Answers(string name) => handlers.ContainsKey(name);

        /// <summary>The JSON answer of the endpoint <paramref name="name"/>, made (and written out) one request at a time;
        /// a change to the state is then written to the state file.</summary>
        public string Answer(string name, Call call)
        {
            lock (handlers)
            {
                string answer = JsonSerializer.Serialize(handlers[name](call), Json);
                string state = stateFile == null ? null : JsonSerializer.Serialize(new State(users, rooms, coins, boxes, chat, lastId), FileJson);
                if (state != saved)
                    File.WriteAllText(stateFile, saved = state);
                return answer;
            }
        }

        // ---- users ----

        object SignUp(Call c)
        {
            string email = c["email"].Trim(), password = c["password"];
            string problem = email.Length == 0 ? "Email is required"
                : !email.Contains('@') ? "Please enter a valid email"
                : users.Values.Any(u => Same(u.Email, email)) ? "Email already exists"
                : password.Length == 0 ? "Password is required"
                : password != c["confirm_password"] ? "Password and confirm password do not match"
                : c["first_name"].Trim().Length == 0 || c["last_name"].Trim().Length == 0 ? "First name and last name are required"
                : null;
            // RegisterController shows "error" on failure; LoginController shows "message".
            if (problem != null)
                return Fail(problem, ("error", problem));
            var user = Add(new User { Email = email, Password = password, Phone = c["phone_number"].Trim(), FirstName = c["first_name"].Trim(), LastName = c["last_name"].Trim() });
            Device(user, c);
            return Ok("Registered successfully", ("data", UserData(user)));
        }

        object Login(Call c)
        {
            User user;
            if (c["user_type"] == "social")
            {
                string socialId = c["social_id"];
                if (socialId.Length == 0)
                    return Fail("Social id is required", ("error", "Social id is required"));
                user = users.Values.FirstOrDefault(u => u.SocialId == socialId)
                    ?? Add(new User { SocialId = socialId, UserType = "social", FirstName = c["first_name"], LastName = c["last_name"] });
            }
            else
            {
                var (email, password) = Basic(c.Authorization);
                user = users.Values.FirstOrDefault(u => u.Password != null && email.Length > 0 && Same(u.Email, email) && u.Password == password);
                if (user == null)
                    return Fail("Invalid username or password", ("error", "Invalid username or password"));
            }
            Device(user, c);
            return Ok("Login successfully", ("data", UserData(user)));
        }

        object EditUser(Call c, User user)
        {
            if (c["first_name"].Trim().Length == 0 || c["last_name"].Trim().Length == 0)
                return Fail("First name and last name are required");
            user.FirstName = c["first_name"].Trim();
            user.LastName = c["last_name"].Trim();
            return Ok("Profile updated successfully", ("data", UserData(user)));
        }

        /// <summary>A social user, who has no password yet, may set one without the old one.</summary>
        object ChangePassword(Call c, User user)
        {
            string password = c["new_password"];
            if (user.Password != null && user.Password != c["old_password"])
                return Fail("Old password is incorrect");
            if (password.Length < 8)
                return Fail("Password should be at least 8 characters");
            if (password != c["confirm_password"])
                return Fail("Password and confirm password do not match");
            user.Password = password;
            return Ok("Password updated successfully");
        }

        object ForgotPassword(Call c)
        {
            string email = c["email"].Trim();
            if (!users.Values.Any(u => u.Password != null && Same(u.Email, email)))
                return Fail("This email is not registered");
            return Ok("Mail sent", ("success", "Instructions to reset your password have been sent to " + email));
        }

        object Logout(Call c, User user)
        {
            user.DeviceToken = "";
            return Ok("Logged out successfully");
        }

        object UpdateToken(Call c, User user)
        {
            user.DeviceToken = c["device_token"];
            return Ok("Device token updated");
        }

        object CmsPages(Call c)
        {
            if (!Pages.TryGetValue(c.Int("page_id"), out var page))
                return Fail("Page not found");
            return Ok(page.Title, ("data", new { title = page.Title, description = page.Text }));
        }

        object MyTotalCoins(Call c, User user) =>
            Ok("Total coins", ("data", new { point = user.Point, satoshi = user.Satoshi }));

        // ---- coins and mystery boxes ----

        object GenerateCoins(Call c, User user)
        {
            if (!Position(c, out double lat, out double lon))
                return Fail("Invalid latitude or longitude");
            var near = Around(coins, user, lat, lon, 5, 20);
            return Ok("Coins found", ("data", near.Select(s => new { id = s.Id, title = s.Value + " satoshi", latitude = Deg(s.Lat), longitude = Deg(s.Lon) })));
        }

        /// <summary>Credits the user with the posted point and the coin's satoshi. The totals are sent
        /// on failure too, as the AR scenes store them whatever the status.</summary>
        object UseCoin(Call c, User user)
        {
            object Totals(int status, string message, int value) => Reply(status, message,
                ("total_points", user.Point), ("point", user.Point), ("satoshi", user.Satoshi), ("value_of_coin", value));
            int point = c.Int("point");
            if (!coins.TryGetValue(c.Int("coin_id"), out var coin) || coin.UserId != user.Id)
                return Totals(0, "Coin not found", 0);
            if (coin.Used)
                return Totals(0, "Coin already used", 0);
            if (point < 0)
                return Totals(0, "Invalid point", 0);
            coin.Used = true;
            user.Point += point;
            user.Satoshi += coin.Value;
            return Totals(1, "Coin used successfully", coin.Value);
        }

        object AllBoxes(Call c, User user)
        {
            if (!Position(c, out double lat, out double lon))
                return Fail("Invalid latitude or longitude");
            var near = Around(boxes, user, lat, lon, 3, 30);
            return Ok("Mystery boxes found",
                ("data", near.Select(b => new { id = b.Id, latitude = Deg(b.Lat), longitude = Deg(b.Lon), image = "box.png", distance = Metres(lat, lon, b.Lat, b.Lon).ToString("0", Inv) })),
                ("base_path", c.BaseUrl + "/images/boxes/"));
        }

        object UseBox(Call c, User user)
        {
            if (!boxes.TryGetValue(c.Int("mistrybox_id"), out var box) || box.UserId != user.Id)
                return Fail("Mystery box not found");
            if (box.Used)
                return Fail("Mystery box already captured");
            box.Used = true;
            box.RedeemCode = random.Next(100000, 1000000).ToString(Inv);
            box.Modified = Now();
            return Ok("You have captured a mystery box");
        }

        /// <summary>The boxes the user has captured; owner_id 0 is the game itself, which placed them.</summary>
        object MyBoxes(Call c, User user)
        {
            var mine = boxes.Values.Where(b => b.UserId == user.Id && b.Used).Select(b => new
            {
                id = b.Id, user_id = b.UserId, owner_id = 0, title = "Mystery box " + b.Id, redeem_code = b.RedeemCode,
                address = Deg(b.Lat) + ", " + Deg(b.Lon), latitude = Deg(b.Lat), longitude = Deg(b.Lon), image = "box.png",
                enabled = "1", is_used = b.Redeemed ? "1" : "0", created = b.Created, modified = b.Modified,
            }).ToList();
            string basePath = c.BaseUrl + "/images/boxes/";
            if (mine.Count == 0)
                return Fail("You have not captured any mystery box yet", ("data", mine), ("base_path", basePath));
            return Ok("My mystery boxes", ("data", mine), ("base_path", basePath));
        }

        object RedeemBox(Call c, User user)
        {
            if (!boxes.TryGetValue(c.Int("mistry_box_id"), out var box) || box.UserId != user.Id || !box.Used)
                return Fail("Mystery box not found");
            if (c.Int("owner_id") != 0)
                return Fail("Invalid box owner");
            if (c["redeem_code"] != box.RedeemCode)
                return Fail("Invalid redeem code");
            if (box.Redeemed)
                return Fail("Redeem request already sent");
            box.Redeemed = true;
            box.Modified = Now();
            return Ok("Redeem request sent successfully");
        }

        /// <summary>The user's own redeem code, made once and kept.</summary>
        object RedeemCode(Call c, User user)
        {
            if (user.RedeemCode == 0)
                user.RedeemCode = random.Next(100000, 1000000);
            return Ok("Redeem code", ("redeem_code", user.RedeemCode));
        }

        object UpdateScore(Call c, User user)
        {
            int satoshi = c.Int("total_satosi");
            if (satoshi < 0)
                return Fail("Invalid score");
            user.Satoshi += satoshi;
            return Ok(satoshi + " satoshi added, your score is now " + user.Satoshi);
        }

        /// <summary>The attacker takes up to 10 satoshi from the attacked player.</summary>
        object Attack(Call c, User user)
        {
            var other = Find(c, "attacked_user_id");
            if (other == null)
                return NoUser();
            if (user == other)
                return Fail("You cannot attack yourself");
            int taken = Math.Min(10, other.Satoshi);
            other.Satoshi -= taken;
            user.Satoshi += taken;
            return Ok("You took " + taken + " satoshi from " + other.FirstName);
        }

        object AllPlans(Call c, User user) => Ok("Plans", ("base_path", c.BaseUrl + "/images/plans/"), ("data", Plans.Select(p => new
        {
            id = p.Id, image = "plan" + p.Id + ".png", store_key = p.Key, plan_for = "all", plan_name = p.Name,
            points = p.Points, price = p.Price, status = "1", created = started,
        })));

        // ---- top scorers, follow, rooms, chat ----

        /// <summary>room_status "Yes" when the listed user is in a room (never for the asker), with
        /// that room as RoomData; follow_status "Yes" when the asker follows them.</summary>
        object TopScorer(Call c)
        {
            var me = Find(c, "user_id");
            if (me == null)
                return Fail("User not found", ("data", new { Users = Array.Empty<object>() }));
            var top = users.Values.OrderByDescending(u => u.Satoshi).ThenBy(u => u.Id).Take(10).Select(u => new
            {
                id = u.Id, first_name = u.FirstName, last_name = u.LastName,
                room_status = u.RoomId != 0 && u != me ? "Yes" : "No", follow_status = me.Follows.Contains(u.Id) ? "Yes" : "No",
                email = u.Email, point = u.Point, satoshi = u.Satoshi,
                RoomData = u.RoomId == 0 ? null : RoomData(rooms[u.RoomId]),
            });
            return Ok("Top scorers", ("data", new { Users = top }));
        }

        /// <summary>Toggles: unfollowing is always allowed; following needs both users in room_id.</summary>
        object FollowUnfollow(Call c, User user)
        {
            var other = Find(c, "follower_id");
            if (other == null)
                return NoUser();
            if (user == other)
                return Fail("You cannot follow yourself");
            if (user.Follows.Remove(other.Id))
                return Ok("You have unfollowed " + other.FirstName);
            if (user.RoomId == 0 || user.RoomId != c.Int("room_id") || other.RoomId != user.RoomId)
                return Fail("You can follow only members of your own room");
            user.Follows.Add(other.Id);
            return Ok("You are now following " + other.FirstName);
        }

        /// <summary>Every room; an empty list is still a success, as GroupManager redraws only on status 1.</summary>
        object ExistingRooms(Call c) => Ok(rooms.Count == 0 ? "No rooms yet" : "Rooms", ("data", rooms.Values.OrderBy(r => r.Id).Select(r => new
        {
            id = r.Id, user_id = r.OwnerId, room_title = r.Title, enabled = "1", created = r.Created,
            room_users = r.Members.Select(m => new
            {
                room_id = r.Id,
                user = new { id = m, first_name = users[m].FirstName, last_name = users[m].LastName, email = users[m].Email },
            }),
        })));

        object CreateRoom(Call c, User user)
        {
            string title = c["room_title"].Trim();
            if (user.RoomId != 0)
                return Fail("Please leave your current room before creating another");
            if (title.Length == 0)
                return Fail("Room title is required");
            if (rooms.Values.Any(r => Same(r.Title, title)))
                return Fail("A room with this title already exists");
            var room = new Room { Id = ++lastId, OwnerId = user.Id, Title = title, Created = Now() };
            rooms[room.Id] = room;
            room.Members.Add(user.Id);
            user.RoomId = room.Id;
            return Ok("Room created successfully", ("data", new { user_id = user.Id, room_title = title, created = room.Created, modified = room.Created, id = room.Id }));
        }

        object JoinRoom(Call c, User user)
        {
            if (!rooms.TryGetValue(c.Int("room_id"), out var room))
                return Fail("Room not found");
            if (user.RoomId == room.Id)
                return Fail("You have already joined this room");
            if (user.RoomId != 0)
                return Fail("Please leave your current room before joining another");
            room.Members.Add(user.Id);
            user.RoomId = room.Id;
            return Ok("You have joined " + room.Title);
        }

        /// <summary>When the owner leaves, the longest-standing member becomes the owner; an empty room is deleted with its chat.</summary>
        object LeaveRoom(Call c, User user)
        {
            if (user.RoomId == 0 || user.RoomId != c.Int("room_id"))
                return Fail("You are not a member of this room");
            var room = rooms[user.RoomId];
            RemoveMember(room, user);
            return Ok("You have left " + room.Title);
        }

        object MyRoom(Call c, User user)
        {
            if (user.RoomId == 0)
                return Fail("You have not joined any room");
            var room = rooms[user.RoomId];
            return Ok("My room", ("data", new
            {
                room_id = room.Id, user_id = room.OwnerId, room_title = room.Title,
                Room_users = room.Members.Select(m => users[m]).Select(u => new
                {
                    isuserfollow = user.Follows.Contains(u.Id) ? "Yes" : "No", is_owner = u.Id == room.OwnerId ? "Yes" : "No",
                    user_id = u.Id, first_name = u.FirstName, last_name = u.LastName, email = u.Email, total_satosi = u.Satoshi,
                }),
            }));
        }

        object Kick(Call c, User owner)
        {
            var user = Find(c, "user_id");
            if (user == null)
                return NoUser();
            if (!rooms.TryGetValue(c.Int("room_id"), out var room))
                return Fail("Room not found");
            if (room.OwnerId != owner.Id)
                return Fail("Only the owner of the room can remove its members");
            if (user == owner)
                return Fail("The owner cannot remove himself");
            if (user.RoomId != room.Id)
                return Fail("This user is not a member of the room");
            RemoveMember(room, user);
            return Ok(user.FirstName + " has been removed from " + room.Title);
        }

        object MyChat(Call c, User user)
        {
            int roomId = c.Int("room_id");
            if (user.RoomId == 0 || user.RoomId != roomId)
                return Fail("You are not a member of this room", ("data", Array.Empty<object>()));
            // Newest first: GroupManager puts each line of the history at the top of the chat.
            return Ok("Chat history", ("data", chat.Where(l => l.RoomId == roomId).Reverse().Select(ChatData)));
        }

        object SaveChat(Call c, User user)
        {
            if (user.RoomId == 0 || user.RoomId != c.Int("room_id"))
                return Fail("You are not a member of this room");
            if (c["message"].Length == 0)
                return Fail("Message is empty");
            var line = new Line(user.RoomId, user.Id, c["message"], Now());
            chat.Add(line);
            return Ok("Message saved", ("data", new[] { ChatData(line) }));
        }

        // ---- helpers ----

        static object Reply(int status, string message, params (string Key, object Value)[] extra)
        {
            var response = new Dictionary<string, object> { ["status"] = status, ["message"] = message };
            foreach (var (key, value) in extra)
                response[key] = value;
            return new { response };
        }

        static object Ok(string message, params (string, object)[] extra) => Reply(1, message, extra);
        static object Fail(string message, params (string, object)[] extra) => Reply(0, message, extra);
        static object NoUser() => Fail("User not found");

        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+00:00'", Inv);
        static string Deg(double value) => value.ToString("0.000000", Inv);
        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        User Find(Call c, string key) => users.GetValueOrDefault(c.Int(key));

        User Add(User user)
        {
            user.Id = ++lastId;
            users[user.Id] = user;
            return user;
        }

        static void Device(User user, Call c)
        {
            user.DeviceType = c["device_type"];
            user.DeviceToken = c["device_token"];
            user.DeviceId = c["device_id"];
        }

        void RemoveMember(Room room, User user)
        {
            room.Members.Remove(user.Id);
            user.RoomId = 0;
            if (room.Members.Count == 0)
            {
                rooms.Remove(room.Id);
                chat.RemoveAll(l => l.RoomId == room.Id);
            }
            else if (room.OwnerId == user.Id)
                room.OwnerId = room.Members[0];
        }

        /// <summary>The LoginResponse.Data shape (no password: the scripts put their own in).</summary>
        static object UserData(User u) => new
        {
            id = u.Id, username = u.Email, email = u.Email, phone_number = u.Phone, first_name = u.FirstName, last_name = u.LastName,
            image = "", login_type = u.UserType, user_type = u.UserType, point = u.Point, satoshi = u.Satoshi,
        };

        static object RoomData(Room r) => new { id = r.Id, user_id = r.OwnerId, room_title = r.Title, enabled = "1", created = r.Created };

        static object ChatData(Line l) => new { room_id = l.RoomId, user_id = l.UserId, message = l.Message, created = l.Created };

        /// <summary>Email and password from "Basic base64(email:password)", or empty strings.</summary>
        static (string, string) Basic(string header)
        {
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return ("", "");
            try
            {
                string text = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                int colon = text.IndexOf(':');
                return colon < 0 ? ("", "") : (text.Substring(0, colon), text.Substring(colon + 1));
            }
            catch (FormatException)
            {
                return ("", "");
            }
        }

        /// <summary>Reads latitude and longitude (a decimal comma, as some locales print it, is accepted).</summary>
        static bool Position(Call c, out double lat, out double lon)
        {
            lon = 0;
            return double.TryParse(c["latitude"].Replace(',', '.'), NumberStyles.Float, Inv, out lat)
                && double.TryParse(c["longitude"].Replace(',', '.'), NumberStyles.Float, Inv, out lon)
                && Math.Abs(lat) <= 90 && Math.Abs(lon) <= 180;
        }

        /// <summary>
        /// The user's uncaught spots within reach of (lat, lon), topped up to <paramref name="count"/>:
        /// a new spot k (0-based) goes (k+1)*<paramref name="step"/> metres away on a random bearing,
        /// so the same spot keeps answering the same coins or boxes until they are caught.
        /// </summary>
        List<Spot> Around(Dictionary<int, Spot> all, User user, double lat, double lon, int count, double step)
        {
            double reach = count * step + 50;
            var near = all.Values.Where(s => s.UserId == user.Id && !s.Used && Metres(lat, lon, s.Lat, s.Lon) <= reach).OrderBy(s => s.Id).ToList();
            for (int k = near.Count; k < count; k++)
            {
                double bearing = random.NextDouble() * 2 * Math.PI, metres = (k + 1) * step;
                var spot = new Spot
                {
                    Id = ++lastId, UserId = user.Id, Value = random.Next(1, 11) * 10, Created = Now(),
                    Lat = lat + metres * Math.Cos(bearing) / 111320.0,
                    Lon = lon + metres * Math.Sin(bearing) / (111320.0 * Math.Cos(lat * Math.PI / 180)),
                };
                spot.Modified = spot.Created;
                all[spot.Id] = spot;
                near.Add(spot);
            }
            return near;
        }

        /// <summary>Great-circle distance in metres.</summary>
        static double Metres(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
