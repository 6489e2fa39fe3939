/*
 * Minimal reply shape that carries only a status code and message inside a response wrapper.
 */
namespace CommonResponse
{
	public class ResponseModel
	{
		public Response response { get; set; }
	}

	public class Response
	{
		public int status { get; set; }
		public string message { get; set; }
	}
}
