using UnityEngine;

/// <summary>
/// Only shows the award text; this class adds no credits itself.
/// </summary>
public class BonusCredits : Powerup 
{
	[Tooltip("The amount of credits to award")]
	public int bonusAmount = 500;

	public override void ApplyPowerup()
	{
		GameManager.ShowInfo(infoText + " +" + bonusAmount);

		PowerupManager.OnPowerupCompleted(this);
	}

	public override void Cancel()
	{
	}
}
