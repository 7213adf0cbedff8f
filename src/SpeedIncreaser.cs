/*
 * Each section start multiplies the player's current speed by increaseFactor, compounding, and
 * plays an alarm.
 */
using UnityEngine;

public class SpeedIncreaser : MonoBehaviour {
	[Tooltip("Factor to increase the speed by")]
	public float increaseFactor = 1.1f;
	
	public void OnSectionStarted() {
		PlayerController.Instance.currentSpeed *= increaseFactor;
		SoundManager.Instance.PlaySfx("Alarm_Loop_1");
    }
}
