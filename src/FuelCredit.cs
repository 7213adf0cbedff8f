using UnityEngine;

public class FuelCredit : Powerup 
{
    public override void ApplyPowerup()
    {
        // Grants 5 thrust; the true flag is passed to UpdateThrust.
        PlayerController.Instance.UpdateThrust(5f, true);
        PowerupManager.OnPowerupCompleted( this );
    }

	public override void Cancel()
	{
	}
}
