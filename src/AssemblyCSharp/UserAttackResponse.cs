/*
 * Holds the attack reply's JSON shape, a response object with status and message, for JsonUtility.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// Use attack.
    /// </summary>
    [System.Serializable]
    public class UserAttackResponse
    {
        public Response response;

        [System.Serializable]
        public class Response
        {
            public int status;
            public string message;
        }
    }
}
