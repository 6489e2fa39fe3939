/*
 * Join-room reply shape that holds only a status code and message.
 */
namespace JoinRoomResponse
{
	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
	}

	public class JoinRoomModel
	{
		public Response response { get; set; }
	}
}
