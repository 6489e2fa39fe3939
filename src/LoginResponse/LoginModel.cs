/*
 * Serializable login reply: Response carries status, message, error text and a Data record with
 * the user's profile, login type and point and satoshi balances. Config saves this model as JSON
 * and restores it.
 */
using System;

namespace LoginResponse
{
	[Serializable]
    public class LoginModel
    {
        public Response response;
    }

	[Serializable]
    public class Response
    {
        public int status;
        public string message;
        public string error;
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
