/*
 * Powerup that tweens the player's Acceleration down to speedFactor over fadeTime, holds it for
 * duration, then tweens it back to 1 and reports completion to PowerupManager.
 */
using UnityEngine;
using SimpleTween;

	public class SlowMotion : Powerup
	{
		[Tooltip("Factor by which to slow down time")]
		public float speedFactor = 0.4f;
		[Tooltip("Duration of the effect")]
		public float duration = 2f;
		[Tooltip("Fade in/out time for the effect")]
		public float fadeTime = 0.4f;
		
		Tween tween;
		
		public override void ApplyPowerup()
		{
			PlayerController player = PlayerController.Instance;
			tween = SimpleTweener.AddTween<float>(
				()=> { return player.Acceleration;}, 
				x => player.Acceleration = x, speedFactor, fadeTime)
				.OnCompleted(() => {
					// The field is reassigned to the return tween when the first one finishes, so
					// Cancel removes whichever phase is current.
					tween = SimpleTweener.AddTween<float>(
						()=> { return player.Acceleration;}, 
						x => player.Acceleration = x, 1, fadeTime)
						.Delay(duration)
						.OnCompleted(()=> {
							PowerupManager.OnPowerupCompleted(this);
							}
						);
						}
					);
		} //! ApplyPowerup().

		public override void Cancel()
		{
			if (tween != null)
			{
				SimpleTweener.RemoveTween(tween);
				// Cancel snaps Acceleration to 1 and does not report completion.
				PlayerController.Instance.Acceleration= 1;
				tween = null;
			}
		} //! Cancel().
	}
