/*
 * Serializable redeem-code reply that carries status, message and the code itself as an int.
 */
using System;
using UnityEngine;


namespace RedeemCodeResponse
{
	[Serializable]
    public class RedeemCodeModel
    {
        public Response response;
    }

	[Serializable]
    public class Response {
        public int status;
        public string message;
        public int redeem_code;
    }
}
