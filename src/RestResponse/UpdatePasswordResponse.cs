/*
 * Maps the password-change reply for JsonUtility; field names must equal the JSON keys response,
 * status and message.
 */
using UnityEngine;

namespace RestResponse
{
    [System.Serializable]
    public class UpdatePasswordResponse
    {
        public UpdatePasswordData response;
    }

    [System.Serializable]
    public class UpdatePasswordData
    {
        public int status;
        public string message;
    }
}
