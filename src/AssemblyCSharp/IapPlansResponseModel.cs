/*
 * Data shapes for an in-app plans reply: IAPPlansResponse wraps a Response whose data list holds
 * one IAPPlan per plan, with its store key, points, price and status.
 */
using System.Collections.Generic;

using UnityEngine;

namespace AssemblyCSharp
{
	public class IAPPlansResponse {
		public Response response { get; set; }
	}

	public class IAPPlan {
		public int id { get; set; }
		public string image { get; set; }
		public string store_key { get; set; }
		public string plan_for { get; set; }
		public string plan_name { get; set; }
		public int points { get; set; }
		public float price { get; set; }
		public string status { get; set; }
		public string created { get; set; }
	}

	public class Response {
		public int status { get; set; }
		public string message { get; set; }
		public List<IAPPlan> data { get; set; }
		/// <summary>
		/// Sent once per reply, beside the plan list, not on each plan.
		/// </summary>
		public string base_path { get; set; }
	}

	 
}
