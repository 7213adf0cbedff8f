using UnityEngine;

	/// <summary>
	/// Powerup that adds 10 to the player's shield and at once reports itself completed to
	/// PowerupManager.
	/// </summary>
	public class ShieldCredit : Powerup
	{
		public override void ApplyPowerup()
		{
			PlayerController.Instance.UpdateShield (10);
			PowerupManager.OnPowerupCompleted(this);
		} //! ApplyPowerup().
		
		public override void Cancel()
		{
		} //! Cancel().
	}
