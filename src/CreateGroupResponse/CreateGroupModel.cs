/*
 * Shapes the reply to creating a group: the wrapper's Response carries status, message and a Data
 * record with the new room's id, owner and title.
 */
namespace CreateGroupResponse
{
	public class Data
	{
		public int user_id { get; set; }
		public string room_title { get; set; }
		public string created { get; set; }
		public string modified { get; set; }
		public int id { get; set; }
	}

	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
		public Data data { get; set; }
	}

	public class CreateGroupModel
	{
		public Response response { get; set; }
	}
}
