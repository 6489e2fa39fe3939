/*
 * Serializable balance reply whose Data holds the user's point and satoshi counts, with status,
 * message and error beside it.
 */
using System;

namespace MyCoinsModel
{
	[Serializable]
	public class MyCoinsModel	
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
		public int point;
		public int satoshi;
	}
}
