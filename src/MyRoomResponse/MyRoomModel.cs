/*
 * Shapes the current user's room: Data names the room and its owner and lists RoomUser members
 * with follow and owner flags and satoshi totals. Config.SaveMyGroup stores this whole tree as
 * JSON, and GetMyGroup reads it back.
 */
using System.Collections.Generic;

namespace MyRoomResponse
{
	public class RoomUser
	{
		public string isuserfollow { get; set; }
		public string is_owner { get; set; }
		public int user_id { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string email { get; set; }
		public int total_satosi { get; set; }
	}

	public class Data
	{
		public int room_id { get; set; }
		public int user_id { get; set; }
		public string room_title { get; set; }
		public List<RoomUser> Room_users { get; set; }
	}

	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
		public Data data { get; set; }
	}

	public class MyRoomModel
	{
		public Response response { get; set; }
	}
}
