/*
 * Holds one in-app purchase item: its title, store key and image.
 */
using System;

using UnityEngine;


namespace AssemblyCSharp
{
	public class IAPModel
	{
		public String Title;
		public String StoreKey;
		public String Image;
	}
}
