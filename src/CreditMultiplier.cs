/*
 * Shop item that exposes an integer credit factor, default 2.
 */
using UnityEngine;

	public class CreditMultiplier : ShopItem
	{
		[Tooltip("The factor to increase the value of collected credits by")]
		public int creditMultiplier = 2;
		
		public override void Apply()
		{
		} //! Apply().
	}
