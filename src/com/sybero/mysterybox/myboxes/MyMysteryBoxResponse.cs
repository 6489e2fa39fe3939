/*
 * Shapes a list of a user's mystery boxes: each MyMysteryBox holds owner and user ids, a title, a
 * redeem code, an address with latitude and longitude as strings, an image, and enabled and used
 * flags. The base_path value is sent once beside the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
namespace com.sybero.mysterybox.myboxes
{
	public class MyMysteryBox
	{
		public int id{ get; set;}
		public int user_id{ get; set;}
		public int owner_id{ get; set;}
		public string title{ get; set;}
		public string redeem_code{ get; set;}
		public string address{ get; set;}
		public string latitude{ get; set;}
		public string longitude{ get; set;}
		public string image{ get; set;}
		public string enabled{ get; set;}
		public string is_used{ get; set;}
		public DateTime created{ get; set;}
		public DateTime modified{ get; set;}
	}
		
	public class Response {
		public int status{ get; set;}
		public string message{ get; set;}
		public List<MyMysteryBox> data{ get; set;}
		public string base_path{ get; set;}
	}

	public class MyMysteryBoxResponse
	{
		public Response response{ get; set; }
	}	
}
