/*
 * A powerup that adds a fixed amount of thrust to the player's ship when applied, then reports
 * itself as completed.
 */
using UnityEngine;

namespace PixelShip {
	public class ThrustCredit : Powerup {
		public int thrustToReward;

		public override void ApplyPowerup() {
			if (PlayerController.Instance != null && PlayerController.Instance.Ship != null) {
				PlayerController.Instance.UpdateThrust(thrustToReward, false);
			}
			// Completion is reported whether or not any thrust was granted.
			PowerupManager.OnPowerupCompleted(this);
		}

		public override void Cancel() {
		}
	}
}
