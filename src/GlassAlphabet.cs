/*
 * A letter pickup that scales itself to the current level's alphabet scale. On its first trigger
 * contact with the player, it awards coins if the MORE_COIN boost is on, blasts its rigidbody
 * away, reports the letter to WordChecker, shows smash particles and destroys itself 1.5 seconds
 * later.
 */
using UnityEngine;

public class GlassAlphabet : MonoBehaviour
{

		public string alphabetID;
		public int alphaID;
		public int points;

		public int aasciID {
				get {
						// Adds 65 to alphaID, so alphaID 0 gives 65, the ASCII code of 'A'.
						return alphaID + 65;
				}
		}

		bool collected;

		void Start ()
		{
				if (LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null) {
						float scale = LevelManager.Instance.CurrentLevel.AlphabetScale;
						transform.localScale = new Vector3 (scale, scale, scale);
				}
		}
	
		public void ApplyPowerup ()
		{
				Rigidbody rb = GetComponent<Rigidbody> ();


				// Coins are awarded only when the MORE_COIN boost is selected.
				if (GameManager.Instance != null && GameManager.Instance.boostSelected [(int)DBMgr.BOOST_TYPE.MORE_COIN] == 1) {
						PlayerController.Instance.AwardCoin (points);
				}
				
				if (rb != null) {
						
						float blowUpForce = 500;
						rb.mass = 100;
						rb.AddExplosionForce (blowUpForce, Vector3.forward, 10, Random.Range (3f, 5f), ForceMode.Impulse);
				}

				WordChecker.Instance.UpdatePickUpWord (alphabetID, points);
				PlayerController.Instance.ShowSmashParticles (true);
				
				Destroy (gameObject, 1.5f);
				
		}

		void OnTriggerEnter (Collider other)
		{
		
				// collected stops repeated player contacts during the 1.5 seconds before
				// destruction from applying the pickup twice.
				if (other.tag == Constants.TAG_PLAYER && !collected) {	
						ApplyPowerup ();
						collected = true;
				}
		}
}
