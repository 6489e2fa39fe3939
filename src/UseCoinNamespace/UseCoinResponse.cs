/*
 * Holds the use-coin reply for JsonUtility. Its counts, total_points, point, satoshi and
 * value_of_coin, sit directly on response with no data object.
 */
using UnityEngine;

namespace UseCoinNamespace
{
    /// <summary>
    /// Use coin response.
    /// </summary>
    [System.Serializable]
    public class UseCoinResponse
    {
        public Response response;
    }

    [System.Serializable]
    public class Response
    {
        public int status;
        public string message;
        public int total_points;
        public int point;
        public int satoshi;
        public int value_of_coin;
    }
}
