/*
 * A powerup that awards the player numCoinsToReward coins when applied; Cancel does nothing.
 */
using UnityEngine;

public class CoinCredit : Powerup 
{
	public int numCoinsToReward;

	public override void ApplyPowerup()
	{
		// award coins to player
		PlayerController.Instance.AwardCoin( numCoinsToReward);
	}

	public override void Cancel()
	{
	}
}
