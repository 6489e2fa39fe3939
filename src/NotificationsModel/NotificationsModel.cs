/*
 * Serializable notification list reply: Response holds status, message, error and an array of Data
 * entries, each with a receiver, title, description, read and visited flags as strings, and
 * timestamps.
 */
using System;

namespace NotificationsModel
{
	[Serializable]
	public class NotificationsModel	
	{
		public Response response;
	}

	[Serializable]
	public class Response
	{
		public int status;
		public string message;
		public string error;

		public Data[] data;
	}

	[Serializable]
	public class Data
	{
		public int id;
		public string receiver_id;
		public string title;
		public string description;
		public string is_read;
		public string is_visited;
		public string created;
		public string modified;
	}
}
