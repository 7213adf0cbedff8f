/*
 * A powerup that gives the player a random shield of 5 to 9, since the integer Random.Range
 * excludes 10, and completes at once.
 */
using UnityEngine;

public class InvinsibleCredit : Powerup 
{
    public int shieldAmount = 1;
    
    public override void ApplyPowerup()
    {
        PlayerController.Instance.UpdateShield(Random.Range(5,10));
        PowerupManager.OnPowerupCompleted( this );
    }

	public override void Cancel()
	{
	}
}
