/*
 * Serializable data holder with three identifier strings and a consumable flag.
 */
using UnityEngine;

using PelbeLor.Library;

using System;

namespace PelbeLor.Library
{
	[Serializable]
	public class DRABEROPurchaseData
	{
		public string UnityId;
		public string GoogleId;
		public string IOSId;
		
		public bool IsConsumable;
	}
}
