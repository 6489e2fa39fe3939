/*
 * Shapes a chat history reply: ChatHistoryModel wraps a Response whose data list holds one
 * ChatModel per message, each tied to a room and a user.
 */
using System.Collections.Generic;

namespace ChatHistoryResponse
{
	public class ChatModel
	{
		public int room_id { get; set; }
		public int user_id { get; set; }
		public string message { get; set; }
		public string created { get; set; }
	}

	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
		public List<ChatModel> data { get; set; }
	}

	public class ChatHistoryModel
	{
		public Response response { get; set; }
	}
}
