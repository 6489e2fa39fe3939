/*
 * Redeem-box reply shape with only a status code and message.
 */
using UnityEngine;

namespace com.sybero.mysterybox.redeembox
{
	public class RedeemBoxResponse
	{
		public Response response{ get; set; }
	}

	public class Response {
		public int status{ get; set; }
		public string message{ get; set; }

	}
}
