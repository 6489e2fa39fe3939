/*
 * Property-based model of the all-boxes JSON: status, message, a list of boxes and a base path for
 * their images. Coordinates and distance are kept as strings. Because these are properties and not
 * fields, Unity's JsonUtility would not fill them.
 */
using System.Collections.Generic;

namespace com.sybero.mysterybox.allboxes
{
    public class AllMysteryBoxesResponse
    {
        public Response response { get; set; }

    }

    public class MysteryBoxData
    {
        public int id { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string image { get; set; }
        public string distance { get; set; }
    }

    public class Response
    {
        public int status { get; set; }
        public string message { get; set; }
        public List<MysteryBoxData> data { get; set; }
        public string base_path { get; set; }
    }

}
