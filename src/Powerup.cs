using UnityEngine;

/// <summary>
/// Base for collectables; subclasses apply the effect and usually report completion to
/// PowerupManager.
/// </summary>
public abstract class Powerup : MonoBehaviour
{
	[Tooltip("An audioclip to play when the powerup is collected")]
	public AudioClip collectedSfx;

    public GameObject collectParticleEffect;

	[Tooltip("A message to display when the powerup is collected")]
	public string infoText;

	//===============================================
	// BEHAVIORS
	//===============================================
	public abstract void ApplyPowerup();

	/// <summary>
	/// Undoes an active effect; SlowMotion restores the speed, the credits do nothing here.
	/// </summary>
	public abstract void Cancel();
}
