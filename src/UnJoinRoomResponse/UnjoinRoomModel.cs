/*
 * Leave-room reply shape that holds only a status code and message.
 */
namespace UnJoinRoomResponse
{
	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
	}

	public class UnJoinRoomModel
	{
		public Response response { get; set; }
	}
}
