/*
 * Serializable shape of a forgot-password reply with status, message and a success string.
 */
using System;



namespace ForgotpasswordModel
{
	[Serializable]
	public class ForgotpasswordModel 
	{
		public  Response response ;
	}

	[Serializable]
	public  class Response 
	{
		public  int status ;
		public  string message ;
		public  string success ;
	}
}
