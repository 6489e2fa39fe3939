/*
 * Describes the leaderboard JSON as nested classes: TopTenModel.response holds status, message and
 * data, whose Users list carries each user's points, satoshi, status flags and room. All members
 * are auto-properties on non-serializable classes, which Unity's JsonUtility does not fill, and
 * created must parse as a DateTime.
 */
using System;
using System.Collections.Generic;

namespace TopTenModelResponse
{
    public class RoomData
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string room_title { get; set; }
        public string enabled { get; set; }
        public DateTime created { get; set; }
    }

    public class User
    {
        public int id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string room_status { get; set; }
        public string follow_status { get; set; }
        public string email { get; set; }
        public int point { get; set; }
        public int satoshi { get; set; }
        public RoomData RoomData { get; set; }
    }

    public class Data
    {
        public List<User> Users { get; set; }
    }

    public class Response
    {
        public int status { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
    }

    public class TopTenModel
    {
        public Response response { get; set; }
    }
}
