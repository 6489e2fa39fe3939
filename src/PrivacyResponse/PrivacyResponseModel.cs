/*
 * Serializable shape for a privacy text reply, where PrivacyData carries a title and description
 * beneath the status and message.
 */
using System;

namespace PrivacyResponse
{
	[Serializable]
	public class PrivacyResponseModel{
		public PrivacyModel response;
	}

	[Serializable]
	public class PrivacyModel
	{
		public int status;
		public string message;
		public PrivacyData data;
	}

	[Serializable]
	public class PrivacyData
	{
		public string title;
		public string description;
	}
}
