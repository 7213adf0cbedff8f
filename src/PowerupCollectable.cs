/*
 * Collects its child Powerup once: a player-tagged collider entering the trigger hands it to
 * PowerupManager, spawns a one-second effect and removes this object after one second.
 */
using UnityEngine;

public class PowerupCollectable : MonoBehaviour 
{
    private Powerup powerup;
    public GameObject collectEffect;
    bool collected = false;

	void Start () 
    {
        powerup = GetComponentInChildren<Powerup>();
	}

    public void OnCollected(Transform playerTransform)
    {
        PowerupManager.OnPowerupCollected(powerup);

		if (collectEffect != null)
		{
			GameObject effect = Instantiate<GameObject> (collectEffect, transform.position, Quaternion.identity);
			Destroy (effect, 1f);
		}
		Destroy (gameObject, 1f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == Constants.TAG_PLAYER && !collected)
        {
            OnCollected(other.transform);
            // The flag blocks repeat collection while the object lingers for its one-second
            // destroy delay.
            collected = true;
        }
    }
}
