/*
 * Models the score-update reply as auto-properties, a response with status and message.
 */
namespace com.sybero.updatescore
{
    public class UpdateScoreResponse
    {
        public Response response {set;get;}
    }

    public class Response
    {
        public int status { set; get; }
        public string message { set; get; }
    }
}
