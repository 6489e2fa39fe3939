/*
 * Serializable registration reply: Response carries status, error, message and a Data record with
 * the new user's profile fields and point and satoshi balances, in the same layout as the login
 * Data.
 */
using System;

namespace RegisterResponse
{
	[Serializable]
	public class RegisterModel
	{
		public Response response;
	}

	[Serializable]
	public class Response
	{
		public int status;
		public string error;
		public string message;
		public Data data;
	}

	[Serializable]
	public class Data
	{
		public int id;
		public string username;
		public string email;
		public string phone_number;
		public string first_name;
		public string last_name;
		public string image;
		public string password;
		public string login_type;
		public string user_type;
		public int point;
		public int satoshi;
	}
}
