/*
 * A powerup that shows its info text with the bonus added, awards that many coins, and then
 * reports itself completed at once.
 */
using UnityEngine;

public class BonusCredits : Powerup 
{
	[Tooltip("The amount of credits to award")]
	public int bonusAmount = 500;

	public override void ApplyPowerup()
	{
		GameManager.ShowInfo(infoText + " +" + bonusAmount);
		PlayerController.Instance.AwardCoin( bonusAmount);

		PowerupManager.OnPowerupCompleted(this);
	}

	public override void Cancel()
	{
	}
}
