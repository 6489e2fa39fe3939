/*
 * Shapes a group list reply: each GroupItem is a room with its owner id, title and enabled flag,
 * and room_users pairs the room id with a nested User record for each member.
 */
using System;
using System.Collections.Generic;

namespace GroupListResponse
{
	public class User
	{
		public int id { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string email { get; set; }
	}

	public class RoomUser
	{
		public int room_id { get; set; }
		public User user { get; set; }
	}

	public class GroupItem
	{
		public int id { get; set; }
		public int user_id { get; set; }
		public string room_title { get; set; }
		public string enabled { get; set; }
		/// <summary>
		/// Parsed as a date, not kept as text.
		/// </summary>
		public DateTime created { get; set; }
		public List<RoomUser> room_users { get; set; }
	}

	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
		public List<GroupItem> data { get; set; }
	}

	public class GroupListModel
	{
		public Response response { get; set; }
	}
}
