using UnityEngine;

public class FuelCredit : Powerup 
{
    public override void ApplyPowerup()
    {
        // The true flag fills the tank to MaxThrust, so the 5 is not used.
        PlayerController.Instance.UpdateThrust(5f, true);
        PowerupManager.OnPowerupCompleted( this );
    }

	public override void Cancel()
	{
	}
}
