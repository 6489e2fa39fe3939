/*
 * A chat message value with sender, text, timestamp and id, built either empty and filled through
 * its properties or filled in one constructor call.
 */
using System;


namespace ChatMessageNamespace
{
	public class ChatTextMessage
	{
		public ChatTextMessage()
		{

		}

		public ChatTextMessage(String SenderName,String TextMessage,String TimeStamp,int Id)
		{
			this.SenderName = SenderName;
			this.TextMessage = TextMessage;
			this.TimeStamp = TimeStamp;
			this.Id = Id;
		}
		public String SenderName{ get; set;}
		public String TextMessage{ get; set;}
		public String TimeStamp{ get; set;}
		public int Id{ get; set;}
	}
}
