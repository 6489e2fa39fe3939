/*
 * Maps the points-update reply, a response with status, message and data.point, for JsonUtility.
 * The namespace keeps these Response and Data classes apart from same-named classes elsewhere.
 */
using UnityEngine;

namespace UpdatePointNamespace {
    [System.Serializable]
    public class UpdatePointResponse
    {
        public Response response;
    }

    [System.Serializable]
    public class Response
    {
        public int status;
        public string message;

        public Data data;
    }

    [System.Serializable]
    public class Data{
        public int point;
    }
}
