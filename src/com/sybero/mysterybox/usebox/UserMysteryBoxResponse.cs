/*
 * Models the mystery-box reply, a response with status and message, as auto-properties, which
 * JsonUtility does not fill.
 */
namespace com.sybero.mysterybox.usebox
{
    public class UserMysteryBoxResponse
    {
        public Response response { get; set; }

        public class Response
        {
            public int status { get; set; }
            public string message { get; set; }
        }
    }
}
